/*
 * Serialized difficulty settings: a collection looked up by name, and per-difficulty setups
 * holding map size, objective target ranges, AI and loot tuning.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class DifficultyCollection
{
    public List<DifficultySetup> Difficulties;

    public DifficultyCollection()
    {
    }

    /// <summary>
    /// Exact, case-sensitive match that returns the first match, or null when no setup has that
    /// name.
    /// </summary>
    public DifficultySetup GetByName(string difficultyName)
    {
        return Difficulties.Find(diff => diff.Name == difficultyName);
    }
}

[System.Serializable]
public class LootProbability
{
	public string name;
	public float probability;

	public LootProbability ()
	{
		
	}
}

[System.Serializable]
public class DifficultySetup
{
    public string Name;
    public int ID;

    public Vector2 MapSize;
    public Vector2 TileSize = new Vector2(32,32);

    public Vector2 GameObjectiveCollect;
    public Vector2 GameObjectiveSurvive;
    public Vector2 GameObjectiveHorde;
    public Vector2 GameObjectiveBoss;

    public int LevelAICount = 20;
    public float EmemieSpeedCoef = 0.5f;
    public int AISkipsMovements = 3;


    public int SentryPersentage;

    public float CommonLootCoef = 1f;
    public float UncommonLootCoef = 1f;
    public float RareLootCoef = 1f;

    public DifficultySetup()
    {
    }

    /// <summary>
    /// Picks a random target from the objective's x..y range: Payday uses the collect range, Battle
    /// the horde range, Survival the survive range and Boss the boss range. The float result is
    /// truncated, so (5, 10) gives 5 to 9, and 10 only on an exact 10. Any other objective returns
    /// 1.
    /// </summary>
    public int GetRandomValueBasedOnGameObjective(GameObjective _objective)
    {
        switch (_objective)
        {
            case GameObjective.Payday:
                return (int)UnityEngine.Random.Range(GameObjectiveCollect.x, GameObjectiveCollect.y);
            case GameObjective.Battle:
                return (int)UnityEngine.Random.Range(GameObjectiveHorde.x, GameObjectiveHorde.y);
            case GameObjective.Survival:
                return (int)UnityEngine.Random.Range(GameObjectiveSurvive.x, GameObjectiveSurvive.y);
            case GameObjective.Boss:
                return (int)UnityEngine.Random.Range(GameObjectiveBoss.x, GameObjectiveBoss.y);
        }
        return 1;
    }
}
