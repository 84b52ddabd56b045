/*
 * Asset holding two logger log-type lists; LogRestrictions returns only the production list,
 * logRestrictionsProd.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugSettings : ScriptableObject
{
    public List<LoggerLogType> logRestrictions = new List<LoggerLogType>();
    public List<LoggerLogType> logRestrictionsProd = new List<LoggerLogType>();

    public List<LoggerLogType> LogRestrictions
    {
        get { return logRestrictionsProd; }
    }
}
