/// <summary>
/// Four battle image labels: max damage, resisted, critical, and stamina penalty.
/// </summary>
public enum MovableBattleImageType
{
    MAX_DAMAGE,
    RESISTED,
    CRITICAL,
    STAMINA_PENALTY
}
