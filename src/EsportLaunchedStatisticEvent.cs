/*
 * Global event carrying an ESportId string.
 */
using UnityEngine;

public class EsportLaunchedStatisticEvent : BaseAchievementEvent
{
    public string ESportId;
}
