/// <summary>
/// Leaderboard time spans: Daily is 0, Weekly is 1 and AllTime is 2.
/// </summary>
public enum LeaderboardType
{
    Daily, Weekly, AllTime
}
