/// <summary>
/// Serializable loot multipliers for one game objective, each defaulting to 1.
/// </summary>
[System.Serializable]
public class GameObjectiveSetup
{
    public GameObjective Type;
    public float CommonLootCoef=1f;
    public float UncommonLootCoef=1f;
    public float RareLootCoef=1f;
}
