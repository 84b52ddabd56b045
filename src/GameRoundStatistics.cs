/// <summary>
/// Plain container of per-round counters and totals; GameManager creates a fresh instance in Awake
/// and exposes it as RoundStats.
/// </summary>
public class GameRoundStatistics
{
    public int WallCollisions;
    public int ObjectCollisions;
    public int PowerupsUsed;
    public float DamageReceived;
    public float DamageDealt;
    public float TimeSpentInGame;
    public int SquadsKilled;
    public int EnemiesKilled;
    public int DestructiblesDestroyed;
    public int CharactersPerished;
    public float DistanceWalked;
    public int CharacterRevived;
    public string BossLevelOnField;
}
