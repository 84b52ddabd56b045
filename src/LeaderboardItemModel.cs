/// <summary>
/// One row of a leaderboard; Position is 1-based.
/// </summary>
public class LeaderboardItemModel
{
    public string Name;
    public int Position;
    public int Score;
    public bool IsCurrentPlayer;
    /// <summary>
    /// Separator under the row; on by default, rows above the player turn it off.
    /// </summary>
    public bool ShowLine = true;
}
