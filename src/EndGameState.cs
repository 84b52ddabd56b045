/// <summary>
/// Only two outcomes; Win is 0 and is the default. The names are sent as the analytics outcome.
/// </summary>
public enum EndGameState
{
    Win,
    Loss
}
