/// <summary>
/// Tabs named after the first four rarity tiers, also numbered 0 to 3.
/// </summary>
public enum ESportTabEnum
{
    Basic,
    LowKey,
    Boujee,
    Goat
}
