/*
 * Global event describing a round's setup; TwoBonusesStartAchievementProcessor reads startBonues.
 */
using UnityEngine;

public class RoundStartStatisticEvent : BaseAchievementEvent
{
    public GameDifficulty difficulty;
    public GameObjective objective;
    public int lootModelId;
    public SquadBonusMatchModel startBonues;
}
