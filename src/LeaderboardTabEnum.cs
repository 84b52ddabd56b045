/// <summary>
/// Four esport leaderboard tabs, ESport_1 through ESport_4, valued 0 to 3.
/// </summary>
public enum LeaderboardTabEnum
{
    ESport_1,
    ESport_2,
    ESport_3,
    ESport_4
}
