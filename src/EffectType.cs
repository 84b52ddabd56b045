/// <summary>
/// Six effect kinds, from Incognito at 0 to Rage at 5.
/// </summary>
public enum EffectType
{
    Incognito,
    CreditMagnet,
    Polymorph,
    SaveSpace,
    Freeze,
    Rage
}
