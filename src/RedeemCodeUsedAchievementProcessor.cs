/*
 * Achievement processor that accepts only RedeemCodeUsedEvent. Processing is inherited from
 * BaseAchievementEventProcessor, and completion adds a log line after the base handling.
 */
using UnityEngine;

public class RedeemCodeUsedAchievementProcessor : BaseAchievementEventProcessor
{
    public RedeemCodeUsedAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) : base(_valueNeededToCollect, _collected, _currentAchievementType)
    {
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(RedeemCodeUsedEvent);
    }

    protected override void OnEventComplited()
    {
        base.OnEventComplited();
        Logger.Log("RedeemCodeUsedAchievementProcessor complited");
    }
}
