/*
 * Achievement processor that counts Survival rounds with zero actorsDeadInSnake from
 * RoundPlayedStatisticEvent, starting from a saved collected value. After each event it calls
 * EventComplited once the target is reached and reports the current count to AchievementManager.
 */
using UnityEngine;

public class SurvivalRoundPlayedAchievementProcessor : BaseAchievementEventProcessor
{
    public SurvivalRoundPlayedAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) : base(_valueNeededToCollect, _collected, _currentAchievementType)
    {
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(RoundPlayedStatisticEvent);
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        RoundPlayedStatisticEvent statisticEvent = (RoundPlayedStatisticEvent)eventToProcess;
        if (statisticEvent.objective == GameObjective.Survival 
            && statisticEvent.actorsDeadInSnake == 0)
        {
            collected ++;
        }

        // Checked on every accepted event, even one that does not qualify, so progress that is
        // already at the target completes then.
        if (collected >= valueNeedToCollected)
        {
            EventComplited();
        }

        // Reported after the completion check, so the final count is still sent.
        AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
    }


    protected override void OnEventComplited()
    {
        base.OnEventComplited();
        Logger.Log("SurvivalRoundPlayedAchievementProcessor complited");
    }
}
