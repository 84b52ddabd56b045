/*
 * Serializable loot grades Common, Uncommon and Rare, then Default at 3.
 */
using System;

[Serializable]
public enum GameLootType
{
    Common,
    Uncommon,
    Rare,
    Default
}
