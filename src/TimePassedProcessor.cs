/*
 * Survival-time goal: each MapSecondPassedEvent adds one second, whatever it contains, and
 * reaching the needed seconds calls EventComplited. ShortDescription shows time survived over time
 * needed in short format, and FullDescription shows the time remaining.
 */
using UnityEngine;

public class TimePassedProcessor : BaseEventProcessor
{
    private int secondsNeededToSurvive;
    private int secondsSurvived;
    
    public TimePassedProcessor(int _valueNeeded, SystemEventType _type, Callbacks.EmptyCallback _eventComplited = null, Callbacks.EmptyCallback _eventFailed = null) : base(_type, _eventComplited, _eventFailed)
    {
        secondsNeededToSurvive = _valueNeeded;
        secondsSurvived = 0;
    }

    public override string ShortDescription
    {
        get
        {
            return string.Format("{0} / {1}", TimeUtil.StringTimeFromSecondsShort(secondsSurvived), TimeUtil.StringTimeFromSecondsShort(secondsNeededToSurvive));
        }
    }

    public override string FullDescription
    {
        get
        {
            // Remaining time is needed minus survived; for example, 60 needed and 45 survived
            // gives 15 seconds.
            return string.Format(LocalizationProvider.GetString(StringKey.GAMEPLAY_SURVIVE_TIME, TimeUtil.StringTimeFromSeconds(secondsNeededToSurvive - secondsSurvived)));
        }
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(MapSecondPassedEvent);
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        secondsSurvived ++;

        // Example: with 3 seconds needed, the third event completes the goal.
        if (secondsSurvived >= secondsNeededToSurvive)
        {
            EventComplited();
        }
    }
}
