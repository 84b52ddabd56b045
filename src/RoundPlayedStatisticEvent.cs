/*
 * Global event summarizing a played round; SurvivalRoundPlayedAchievementProcessor reads its
 * objective and actorsDeadInSnake.
 */
using UnityEngine;

public class RoundPlayedStatisticEvent : BaseAchievementEvent
{
    public GameDifficulty difficulty;
    public GameObjective objective;
    public int lootModelId;
    public int actorsDeadInSnake;
    public bool isVistory;
}
