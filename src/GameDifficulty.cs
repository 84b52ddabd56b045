/// <summary>
/// Four difficulty levels from Easy to Nightmare; Last equals 4, their count.
/// </summary>
public enum GameDifficulty
{
    Easy,
    Normal,
    Hard,
    Nightmare,
    Last
}
