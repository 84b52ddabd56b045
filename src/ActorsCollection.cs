/*
 * Indexes a serialized list of actor models by string ID and then by level, so each ID and level
 * pair maps to one model. ConvertListToDictionary builds the two-level dictionary and must run
 * before either lookup; until then both lookups log an error and return null. Missing IDs or
 * levels are logged and also give null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ActorsCollection
{
    public int PackIndex;
    public int PacksCount;
    public int MaxActorsInPackCount;
    public int AllActorsCount;
    public int ActorsCount;
    public List<ActorModel> ListOfActors;

    [NonSerialized]private Dictionary<string, Dictionary<int, ActorModel>> parsedDictionary;

	public ActorsCollection()
	{
		this.ListOfActors = new List<ActorModel>();
	}

    public void ConvertListToDictionary()
    {
        parsedDictionary = new Dictionary<string, Dictionary<int, ActorModel>>();

        foreach (var actor in ListOfActors)
        {
            // The inner per-ID dictionary is created on the first actor with that ID, and later
            // levels for the same ID are added to it.
            if (parsedDictionary.ContainsKey(actor.ID))
            {
                if (parsedDictionary[actor.ID].ContainsKey(actor.Level))
                {
                    // A repeated ID and level pair is logged, and the later list entry wins.
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same ID and Level for actor id=", actor.ID, " level=", actor.Level);
                    parsedDictionary[actor.ID][actor.Level] = actor;
                }
                else
                {
                    parsedDictionary[actor.ID].Add(actor.Level, actor);
                }
            }
            else
            {
                parsedDictionary.Add(actor.ID, new Dictionary<int, ActorModel>());
                parsedDictionary[actor.ID].Add(actor.Level, actor);
            }
        }
    }

    public ActorModel GetActorModelByIdAndLevel(string id, int level)
    {
        if (parsedDictionary == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary is not converted from list");
            return null;
        }

        if (parsedDictionary.ContainsKey(id))
        {
            if (parsedDictionary[id].ContainsKey(level))
            {
                return parsedDictionary[id][level];
            }
            else
            {
                Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not actors by ID = ", id, " level = ", level);
            }
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not actors by ID = ", id);
        }

        return null;
    }

    /// <summary>
    /// Returns the index's own inner dictionary, so changes made by the caller alter later lookups;
    /// an ID with levels 1 and 2 yields a two-entry map.
    /// </summary>
    public Dictionary<int, ActorModel> GetActorModelLevelsById(string id)
    {
        if (parsedDictionary == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary is not converted from list");
            return null;
        }

        if (parsedDictionary.ContainsKey(id))
        {
            return parsedDictionary[id];
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not actors by ID = ", id);
        }

        return null;
    }
}
