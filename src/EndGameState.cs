/// <summary>
/// Only two outcomes; Victory is 0 and is the default.
/// </summary>
public enum EndGameState
{
    Victory,
    Defeat
}
