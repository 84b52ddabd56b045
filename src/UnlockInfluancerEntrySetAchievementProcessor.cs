/*
 * On each CharacterAddedEvent, reads UnlockedTubersCollection from settings rather than from the
 * event and keeps the larger of that and collected. It calls EventComplited at the target and
 * reports the value to AchievementManager.
 */
using UnityEngine;

public class UnlockInfluancerEntrySetAchievementProcessor : BaseAchievementEventProcessor
{
    public UnlockInfluancerEntrySetAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) : base(_valueNeededToCollect, _collected, _currentAchievementType)
    {
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(CharacterAddedEvent);
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        int count = SettingsProvider.Instance.CharacterCollectionList.UnlockedTubersCollection;
        // Never lowers progress: a count of 3 against a saved 5 keeps 5.
        if (count > collected)
        {
            this.collected = count;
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
        Logger.Log("UnlockInfluancerEntrySetAchievementProcessor complited");
    }
}
