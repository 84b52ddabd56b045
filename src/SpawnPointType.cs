/// <summary>
/// What spawns at a point: an enemy, the player, a boss, or a SentrySnake.
/// </summary>
public enum SpawnPointType
{
    Enemy,
    Player,
    Boss,
    SentrySnake
}
