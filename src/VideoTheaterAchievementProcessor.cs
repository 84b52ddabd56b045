/*
 * Achievement processor that accepts only VideoViewedEvent. Processing is inherited from
 * BaseAchievementEventProcessor, and completion logs a line after the base handling.
 */
using UnityEngine;

public class VideoTheaterAchievementProcessor : BaseAchievementEventProcessor
{
    public VideoTheaterAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) : base(_valueNeededToCollect, _collected, _currentAchievementType)
    {
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(VideoViewedEvent);
    }

    protected override void OnEventComplited()
    {
        base.OnEventComplited();
        Logger.Log("VideoTheaterAchievementProcessor complited");
    }
}
