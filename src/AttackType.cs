/// <summary>
/// Attack is simple or splash; target groups run from 0 to 3, with None set apart at 1000.
/// </summary>
public enum AttackType
{
    Simple,
    Splash,
}

public enum AttackGroupId
{
    Player,
    Enemies,
    All,
    Enemy = 3,
    None = 1000,
}
