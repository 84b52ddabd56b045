/*
 * Holds a serialized list of ability models and builds an ID-keyed dictionary from it for lookup.
 * ConvertListToDictionary must run after the list is loaded; until then GetAbilityById logs an
 * error and returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AbilitiesCollection
{
    public List<AbilityModel> ListOfAbilities;

    [NonSerialized]
    private Dictionary<int, AbilityModel> parsedDictionary;

    public AbilitiesCollection()
    {
        this.ListOfAbilities = new List<AbilityModel>();
    }

    public void ConvertListToDictionary()
    {
        parsedDictionary = new Dictionary<int, AbilityModel>();

        foreach (var ability in ListOfAbilities)
        {
            if (parsedDictionary.ContainsKey(ability.ID))
            {
                Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same ID for ability = ", ability.ID, " override");
                // A repeated ID is logged, and the later entry in the list replaces the earlier
                // one.
                parsedDictionary[ability.ID] = ability; 
            }
            else
            {
                parsedDictionary.Add(ability.ID, ability);
            }
        }
    }

    public AbilityModel GetAbilityById(int id)
    {
        if (parsedDictionary == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary is not converted from list");
            return null;
        }

        // An unknown ID is logged and yields null rather than throwing.
        if (parsedDictionary.ContainsKey(id))
        {
            return parsedDictionary[id];
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not ability with ID = ", id);
        }

        return null;
    }
}
