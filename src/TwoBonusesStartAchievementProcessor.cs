/*
 * Tracks the highest startBonues.MaxMatches seen in any RoundStartStatisticEvent, keeping a
 * maximum rather than a sum. It calls EventComplited when that value reaches the target and
 * reports it to AchievementManager after each event.
 */
using UnityEngine;

public class TwoBonusesStartAchievementProcessor : BaseAchievementEventProcessor
{
    public TwoBonusesStartAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) : base(_valueNeededToCollect, _collected, _currentAchievementType)
    {
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(RoundStartStatisticEvent);
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        RoundStartStatisticEvent statisticEvent = (RoundStartStatisticEvent)eventToProcess;
        // Only ever raises collected: MaxMatches of 1 after a stored 2 leaves 2, and a null
        // startBonues changes nothing.
        if (statisticEvent.startBonues != null
            && statisticEvent.startBonues.MaxMatches > collected)
        {
            this.collected = statisticEvent.startBonues.MaxMatches;
        }

        if (collected >= valueNeedToCollected)
        {
            EventComplited();
        }

        AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
    }


    protected override void OnEventComplited()
    {
        base.OnEventComplited();
        Logger.Log("TwoBonusesStartAchievementProcessor complited");
    }
}
