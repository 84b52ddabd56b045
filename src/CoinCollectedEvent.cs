/*
 * Battle event carrying the coin amount of a single collection.
 */
using UnityEngine;

public class CoinCollectedEvent : BaseEvent
{
    public CoinCollectedEvent(int amount)
    {
        CoinsAmount = amount;
    }

    public int CoinsAmount { get; internal set; }
}
