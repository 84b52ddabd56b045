/// <summary>
/// Damageable sprite groups; Default at 0 comes before Plant and VendingMachine.
/// </summary>
public enum SpriteDamagableGroup
{
    Default,
    Plant,
    VendingMachine
}
