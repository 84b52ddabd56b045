/*
 * Stores per-level roll records for the player as a serialized list, with a get-or-create lookup
 * by level name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Firebase.Analytics;


[Serializable]
public class PlayerDataRollModel
{
	public List<PlayerDataRollLevelModel> RollLevelsData;

	public PlayerDataRollModel()
	{
        RollLevelsData = new List<PlayerDataRollLevelModel>();
	}

	/// <summary>
	/// Recreates the list if it is null and searches it by exact level name. If no record matches,
	/// it appends a new one with all counters at zero, so later calls with that name return the
	/// same instance.
	/// </summary>
	public PlayerDataRollLevelModel GetPlayerDataRollLevelModel(string _levelName)
	{
		if (RollLevelsData == null)
		{
            RollLevelsData = new List<PlayerDataRollLevelModel>();
		}

        for (int i = 0; i < RollLevelsData.Count; i++)
        {
			PlayerDataRollLevelModel levelModel = RollLevelsData[i];
            if (levelModel.LevelName == _levelName)
            {
				return levelModel;
            }
        }

		PlayerDataRollLevelModel newLevelModel = new PlayerDataRollLevelModel(_levelName);
        RollLevelsData.Add(newLevelModel);

        return newLevelModel;
	}
}

[Serializable]
public class PlayerDataRollLevelModel
{
    public string LevelName;
    public int Count;
    public int Difficulty;
    public int GameObjective;
    public int Loot;

    public PlayerDataRollLevelModel(string _levelName)
    {
        LevelName = _levelName;
        Count = 0;
        Difficulty = 0;
        GameObjective = 0;
        Loot = 0;
    }
}
