/*
 * Tracks a coin goal by adding CoinsAmount from each CoinCollectedEvent until the total reaches
 * the target, then completes through the base class. ShortDescription shows the running total over
 * the target.
 */
using UnityEngine;

public class CoinValueCollectedeventProcessor : BaseEventProcessor
{
    protected int valueNeededToCollect;
    protected int valueNeededCollected;

    public CoinValueCollectedeventProcessor(int _valueNeededToCollect, SystemEventType _type, Callbacks.EmptyCallback _eventComplited = null, Callbacks.EmptyCallback _eventFailed = null) : base(_type, _eventComplited, _eventFailed)
    {
        valueNeededToCollect = _valueNeededToCollect;
    }

    public override string ShortDescription
    {
        get
        {
            return string.Format("{0} / {1}", valueNeededCollected, valueNeededToCollect);
        }
    }

    public override string FullDescription
    {
        get
        {
            return string.Format(LocalizationProvider.GetString(StringKey.GAMEPLAY_COLLECT_COINS, valueNeededCollected, valueNeededToCollect));
        }
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        // This cast relies on EventsSystem calling SuitableEvent first; any other event type would
        // throw InvalidCastException.
        CoinCollectedEvent coinCollectedEvent = (CoinCollectedEvent)eventToProcess;
        valueNeededCollected += coinCollectedEvent.CoinsAmount;

        // Uses >= so an overshoot still completes: with a target of 10, totals of 6 and then 12
        // finish on the second event.
        if (valueNeededCollected >= valueNeededToCollect)
        {
            EventComplited();
        }
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        // Exact type match, so subclasses of CoinCollectedEvent are rejected.
        return eventToProcess.GetType() == typeof(CoinCollectedEvent);
    }
}
