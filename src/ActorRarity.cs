/*
 * Rarity tiers Basic through GOAT take values 0 to 3, and TECHNICAL sits apart at 1000.
 */
using System;

[Serializable]
public enum ActorRarity
{
    Basic,
    LowKey,
    Boujee,
    GOAT,
    TECHNICAL = 1000
}
