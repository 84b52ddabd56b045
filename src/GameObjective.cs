/// <summary>
/// Four match objectives; the trailing Last equals 4, the count before it.
/// </summary>
public enum GameObjective
{
    Payday,
    Survival,
    Battle,
    Boss,
    Last
}
