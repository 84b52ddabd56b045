/*
 * Serializable kinds of shop reward: parcel, coins, tickets, or gems.
 */
using System;

[Serializable]
public enum ShopAwardType
{
    Parcel,
    Coins,
    Tickets,
    Gems
}
