/*
 * Indexes squad setups by difficulty name and then level name so that a random AI squad can be
 * picked, and looks squads up by ID. Prepare must be called before RandomAISquadId, because it
 * builds the nested index from each squad's difficulty entries and usable levels. SquadSetup turns
 * its actor IDs into copies of their level-0 models through the global settings provider.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SquadsCollection
{
    public List<SquadSetup> Squads;
    /// <summary>
    /// Maps difficulty name to level name to squad IDs. A squad is added once for each pair of
    /// difficulty entry and level, so repeated entries repeat its ID.
    /// </summary>
    Dictionary<string, Dictionary<string, List<int>>> aiSquads;

    /// <summary>
    /// Picks uniformly from the stored IDs, because Random.Range with ints excludes the upper
    /// bound. A list [3,7,7] gives 7 two times in three. The probability field is not read here. An
    /// unknown difficulty or level is logged and gives 0.
    /// </summary>
    public int RandomAISquadId(IGameModeSetting _setting)
    {
        if (aiSquads.ContainsKey(_setting.Difficulty.Name))
        {
            if (aiSquads[_setting.Difficulty.Name].ContainsKey(_setting.CurrentLevelSetup.Name))
            {
                return aiSquads[_setting.Difficulty.Name][_setting.CurrentLevelSetup.Name][Random.Range(0,aiSquads[_setting.Difficulty.Name][_setting.CurrentLevelSetup.Name].Count)];
            }
            else
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "no difficulty name in squads setup ", _setting.CurrentLevelSetup.Name);
                return 0;
            }
        }
        else
        {
            Logger.Log(LogMode.Error , LoggerLogType.Settings ,"no difficulty name in squads setup ", _setting.Difficulty.Name);
            return 0;
        }
    }

    public void Prepare()
    {
        aiSquads = new Dictionary<string, Dictionary<string, List<int>>>();
        foreach (var item in Squads)
        {
            foreach (var d in item.DifficultyProbablityty)
            {
                if (!aiSquads.ContainsKey(d.difficultyName))
                {
                    aiSquads.Add(d.difficultyName, new Dictionary<string, List<int>>());
                }
                foreach (var l in item.LevelsCanBeUsed)
                {
                    if (!aiSquads[d.difficultyName].ContainsKey(l))
                    {
                        aiSquads[d.difficultyName].Add(l, new List<int>());
                    }
                    aiSquads[d.difficultyName][l].Add(item.ID);
                }
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first squad with a matching ID, or null.
    /// </summary>
    public SquadSetup GetSquadById(int id)
    {
        foreach (var item in Squads)
        {
            if (item.ID == id)
                return item;
        }
        return null;
    }
}

[System.Serializable]
public class DifficultySquadProbablityty
{
    public string difficultyName;
    public int probability;
}

[System.Serializable]
public class SquadSetup
{
    public string Name;
    public List<string> ActorsID;
    public List<string> LevelsCanBeUsed;
    public int ID;
    public List<DifficultySquadProbablityty> DifficultyProbablityty;

    /// <summary>
    /// Builds a new list on each read. Each actor ID is resolved to its level-0 model and
    /// CopyInitial is taken from it.
    /// </summary>
    public List<ActorModel> ActorModels
    {
        get
        {
            var r = new List<ActorModel>();
            foreach (var actorID in ActorsID)
            {
                r.Add(SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(actorID, 0).CopyInitial());
            }
            return r;
        }
    }
}
