/*
 * Counts coin pickups instead of coin value: each CoinCollectedEvent accepted by the inherited
 * SuitableEvent adds one, whatever its CoinsAmount. Reaching the target calls EventComplited.
 */
using UnityEngine;

public class CoinAmountCollectedeventProcessor : CoinValueCollectedeventProcessor
{
    public CoinAmountCollectedeventProcessor(int _valueNeededToCollect, SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed) : base(_valueNeededToCollect, _type, _eventComplited, _eventFailed)
    {
        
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
            return string.Format(LocalizationProvider.GetString(StringKey.GAMEPLAY_COLLECT_COINS_AMOUNT, valueNeededCollected, valueNeededToCollect));
        }
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        // Example: with a target of 3, the third event completes the goal even if each one held 10
        // coins.
        this.valueNeededCollected++;

        if (valueNeededCollected >= valueNeededToCollect)
        {
            EventComplited();
        }
    }
}
