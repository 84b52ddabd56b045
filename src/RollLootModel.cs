/*
 * Weighted random picking for loot: a collection chooses a roll by its chance, and each roll
 * chooses drop-table entries by their chances. Amounts are rolled between a minimum and a maximum.
 * Each pick walks a running sum of chances until it reaches a random point within the total.
 */
using System;
using UnityEngine;

[Serializable]
public class RollLootCollection
{
    public RollLootModel[] RollLoots;

    private float chanceSum;

    /// <summary>
    /// Must run after RollLoots is set and before GetRandomModel. Otherwise chanceSum stays 0, the
    /// random point is 0, and the first roll is always picked.
    /// </summary>
    public void CacheData()
    {
        chanceSum = 0f;
        foreach (var loot in RollLoots)
        {
            chanceSum += loot.chance;
        }
    }

    /// <summary>
    /// An unknown id returns the first stored roll itself, not a copy.
    /// </summary>
    public RollLootModel GetLootModel(int _lootId)
    {
        foreach (var loot in RollLoots)
        {
            if (loot.id == _lootId)
            {
                return loot;
            }
        }
        return RollLoots[0];
    }

    public RollLootModel GetRandomModel()
    {
        // Example: chances 1 and 3 give a sum of 4. A random point of 2.5 passes the first roll
        // (running sum 1) and stops at the second (running sum 4).
        float rand = UnityEngine.Random.Range(0f, chanceSum);
        float sum = 0f;
        foreach (var loot in RollLoots)
        {
            sum += loot.chance;
            if (sum >= rand)
            {
                return loot;
            }
        }
        // Reached only if the running sum never reaches the random point. This fallback and the
        // one in GetTutorialRoll return copies, while a match returns the stored roll.
        return RollLoots[RollLoots.Length - 1].Copy();
    }			

    public RollLootModel GetTutorialRoll()
    {
        foreach (var loot in RollLoots)
        {
            if (loot.id == 0)
            {
                return loot;
            }
        }
        return RollLoots[0].Copy();
    }			
}

[Serializable]
public class RollLootModel : ICloneable
{
    public DropTableModel[] LevelEndDroptable;
    public DropTableModel[] GameplayLootDroptable;
    public int rerollsMin;
    public int rerollsMax;
    public string name;
    public int id;
    public float chance;
    public string FullName
    {
        get
        {
            return LocalizationProvider.GetString(StringKey.ROLL_LOOT_MODEL_NAME_.ToString() + id);
        }
    }
    public string FullNameENG
    {
        get
        {
            return LocalizationProvider.GetStringENG(StringKey.ROLL_LOOT_MODEL_NAME_.ToString() + id);
        }
    }

    public DropTableModel GetRandomLevelEndLoot()
    {
        return GetRandomLootFromDroptable(LevelEndDroptable);
    }

    public DropTableModel GetRandomGameplayLoot()
    {
        return GetRandomLootFromDroptable(GameplayLootDroptable);
    }

    /// <summary>
    /// Entries with negative chances are left out of both the total and the walk. Unlike the
    /// collection, this total is recomputed on every call.
    /// </summary>
    public static DropTableModel GetRandomLootFromDroptable(DropTableModel[] _droptable)
    {
        float sum = 0f;
        foreach (var lootModel in _droptable)
        {
            if (lootModel.Chance < 0)
            {
                continue;
            }
            sum += lootModel.Chance;
        }

        float randomValue = UnityEngine.Random.Range(0, sum);
        float currentSize = 0;
        foreach (var lootModel in _droptable)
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
        return _droptable[0];
    }

    /// <summary>
    /// Scales GameplayLootDroptable chances in place, so repeated calls compound: 0.5 applied twice
    /// leaves 0.25 of the original. Entries of other loot types are untouched. A Copy shares the
    /// droptable arrays, so scaling a copy also changes the source.
    /// </summary>
    public void UpdateCoeficients(float commonLootCoef, float uncommonLootCoef, float rareLootCoef)
    {
        foreach (DropTableModel item in GameplayLootDroptable)
        {
            switch (item.LootType)
            {
                case GameLootType.Common:
                    item.Chance = item.Chance * commonLootCoef;
                    break;
                case GameLootType.Uncommon:
                    item.Chance = item.Chance * uncommonLootCoef;
                    break;
                case GameLootType.Rare:
                    item.Chance = item.Chance * rareLootCoef;
                    break;
                default:
                    break;
            }
        }
    }

    public RollLootModel Copy()
    {
        return this.Clone() as RollLootModel;
    }

    #region ICloneable

    public object Clone()
    {
        return this.MemberwiseClone();
    }

    #endregion ICloneable
}

[Serializable]
public class DropTableModel
{
    public int Amount
    {
        get
        {
            // The integer Random.Range excludes its upper bound, so one is added to include
            // MaxAmount. MinAmount 1 and MaxAmount 3 give 1, 2 or 3.
            return UnityEngine.Random.Range(MinAmount, MaxAmount + 1);
        }
    }
    public int MinAmount = 1;
    public int MaxAmount = 1;
    public string Type;
    public string Value;
    public float Chance;
    public GameLootType LootType;

    /// <summary>
    /// Type and Value joined by an underscore: Type "coin" and Value "5" give "coin_5".
    /// </summary>
    public string AssetName
    {
        get
        {
            return string.Format("{0}_{1}", Type, Value);
        }
    }
}
