/*
 * Gathers the level's game-mode settings, mostly copied once from a DifficultySetup at
 * construction. The constructor also takes the starting actor models, the chosen squad bonus, the
 * level setup and the roll model. The get-only properties expose them, and the quadrant properties
 * derive grid dimensions from tile and map sizes. Only the roll model can be replaced afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleGameModeSetting : IGameModeSetting
{   
    public Vector2 tileSize;
    public Vector2 mapSize;
    /// <summary>
    /// These defaults are always replaced by the constructor.
    /// </summary>
    public int AISkipMovements = 3;
    public float AISpeed = 0.5f;
    public int size;

    public int levelAICount;
    public int sentryPersentage;
    public List<ActorModel> modelsToStartGame;
    public SquadBonusMatchModel squadBonusMatchModel;
    public LevelRollModel levelRollModel;
    public DifficultySetup difficulty;

    public SimpleGameModeSetting(DifficultySetup _difficulty, List<ActorModel> _modelsToStartGame, SquadBonusMatchModel _selectedSquadBonus,
        LevelSetup  _levelSetup, LevelRollModel _levelRollModel)
    {
        difficulty = _difficulty;
        tileSize = _difficulty.TileSize;
        mapSize = _difficulty.MapSize;
        modelsToStartGame = _modelsToStartGame;
        squadBonusMatchModel = _selectedSquadBonus;
        levelAICount = _difficulty.LevelAICount;
        sentryPersentage = _difficulty.SentryPersentage;
        AISkipMovements = _difficulty.AISkipsMovements;
        // Reads through the field assigned above, which holds the same object as _difficulty.
        AISpeed = difficulty.EmemieSpeedCoef;
        LevelSetup = _levelSetup;
        // Uses the smaller tile side, truncated: tileSize (32, 48) gives 32.
        size = (int)Mathf.Min(tileSize.x, tileSize.y);
        levelRollModel = _levelRollModel;
    }

    public LevelSetup LevelSetup { get; internal set; }

    public int GetQuadrantsSize
    {
        get
        {
            return size;
        }
    }

    public int GetQuadrantsWidthCount
    {
        get
        {
            // 24 quadrants per map unit, minus one; for example, a map width of 2 gives 47.
            return (int)(24f * mapSize.x) - 1;
        }
    }

    public int GetQuadrantsHeightCount
    {
        get
        {
            return (int)(24f * mapSize.y) - 1;
        }
    }

    public int LevelAICount
    {
        get
        {
            return levelAICount;
        }
    }

    public int SentryPersentage
    {
        get
        {
            return sentryPersentage;
        }
    }

    public List<ActorModel> ActorModelsToInit
    {
        get
        {
            return modelsToStartGame;
        }
    }

    public Vector2 MapSize
    {
        get
        {
            return mapSize;
        }
    }

    public SquadBonusMatchModel SquadBonusMatchModel
    {
        get
        {
            return squadBonusMatchModel;
        }
    }

    public LevelSetup CurrentLevelSetup
    {
        get
        {
            return LevelSetup;
        }
    }

    public DifficultySetup Difficulty
    {
        get
        {
            return difficulty;
        }
    }

    public LevelRollModel RollModel
    {
        get
        {
            return levelRollModel;
        }
    }

    public void AddLevelRollModel(LevelRollModel _model)
    {
        // Replaces the roll model given at construction.
        levelRollModel = _model;
    }
}
