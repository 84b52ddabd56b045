using System;

/// <summary>
/// One e-sport round: the opponent's power and the loot it can drop.
/// </summary>
[Serializable]
public class TournamentRoundModel
{
    public float PowerLevel;
    public DropTableModel[] Droptable;

    /// <summary>
    /// Weighted by Chance, as the roll loot draws.
    /// </summary>
    public DropTableModel GetRandomLootFromDroptable()
    {
        return RollLootModel.GetRandomLootFromDroptable(Droptable);
    }
}
