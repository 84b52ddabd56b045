/*
 * Read-only contract for a game mode's map grid, AI count, starting actors, level and difficulty
 * setup; only the roll model can be added.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IGameModeSetting
{
    /// <summary>
    /// Grid size is given as quadrant counts plus one integer quadrant size.
    /// </summary>
    int GetQuadrantsWidthCount { get; }
    int GetQuadrantsHeightCount { get; }
    int GetQuadrantsSize { get; }
    int LevelAICount { get; }
    List<ActorModel> ActorModelsToInit { get; }
    Vector2 MapSize { get; }
    SquadBonusMatchModel SquadBonusMatchModel { get; }
    LevelSetup CurrentLevelSetup { get; }
    DifficultySetup Difficulty { get; }
    LevelRollModel RollModel { get; }
    void AddLevelRollModel(LevelRollModel _levelModel);
}
