/// <summary>
/// Why an actor left play, with explicit numbers 0 to 10 fixing each cause's value.
/// </summary>
public enum DeadReason
{
    CollisionObstacle = 0,
    CollisionActor = 1,
    CollisionBoss = 2,
    Collected = 3,
    OutOfHealth = 4,
    OutOfTimeOnField = 5,
    FOMO = 6,
    Cheat = 7,
    CollisionHead = 8,
    PunchedByEnemy = 9,
    PunchedByPlayer = 10,
}
