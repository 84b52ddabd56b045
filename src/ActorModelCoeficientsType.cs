/// <summary>
/// Names actor properties a coefficient can target, with None last, and whether a coefficient adds
/// to, multiplies, or replaces the value.
/// </summary>
public enum ActorModelCoeficientsType
{
    AttackDamage,
    AttackDistance,
    AttackAngle,
    AttackAngleOffset,
    CriticalChancePercent,
    AttackDelay,
    Speed,
    MaxHealth,
    CurrentHealth,
    HeadSpriteImage,
    BodySpriteImage,
    Defence,
    Transparency,
    AbilitiesEnabled,
    None
}

public enum ActorModelCoeficientsApplpayerType
{
    Add,
    Multyply,
    SetValue
}
