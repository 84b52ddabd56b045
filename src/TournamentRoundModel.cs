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
    /// Weighted by Chance; negative chances are left out, as in RollLootModel.
    /// </summary>
    public DropTableModel GetRandomLootFromDroptable()
    {
        float sum = 0f;
        foreach (var lootModel in Droptable)
        {
            if (lootModel.Chance >= 0)
            {
                sum += lootModel.Chance;
            }
        }

        float randomValue = UnityEngine.Random.Range(0, sum);
        float currentSize = 0f;
        foreach (var lootModel in Droptable)
        {
            if (lootModel.Chance < 0)
            {
                continue;
            }
            currentSize += lootModel.Chance;
            if (currentSize >= randomValue)
            {
                return lootModel;
            }
        }
        return Droptable[0];
    }
}
