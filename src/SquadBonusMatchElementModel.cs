/*
 * Holds match results for squad bonuses. SquadBonusMatchElementModel records one bonus's best
 * match count against a squad and the slot bitmasks of its matching combinations, and answers
 * whether any combination covers a given mask. SquadBonusMatchModel wraps one bonus or a pair and
 * sets a rarity from the match count. It derives the model's ID, name and description, and scales
 * each bonus's effects and power by the coefficient that bonus gives for the rarity.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquadBonusMatchElementModel
{
    private SquadBonusModel squadBonusModel;
    private int maxMatchFound;
    /// <summary>
    /// Holds one bitmask per matching slot combination; the set is kept by reference, not copied.
    /// </summary>
    private HashSet<int> squadMatchesCombination;
    public SquadBonusMatchElementModel(SquadBonusModel _squadBonusModel, int _maxMatchFound, HashSet<int> _squadMatchesCombinationSet)
    {
        squadBonusModel = _squadBonusModel;
        maxMatchFound = _maxMatchFound;
        squadMatchesCombination = _squadMatchesCombinationSet;
    }

    public SquadBonusModel SquadBonusModel
    {
        get
        {
            return squadBonusModel;
        }
    }

    public int MaxMatchFound
    {
        get
        {
            return maxMatchFound;
        }
    }

    /// <summary>
    /// True when at least one stored combination contains every bit of slotId; an empty set gives
    /// false.
    /// </summary>
    public bool CanFitInSlots(int slotId)
    {
        var freeSlotMatces = false;
        for (int i = 0; i < squadMatchesCombination.Count; i++)
        {
            foreach (var squadMatch in squadMatchesCombination)
            {
                freeSlotMatces |= MatchSlot(squadMatch, slotId);
            }           
        }
        return freeSlotMatces;
    }
	
    private bool MatchSlot(int value, int slotId)
    {
        // For value 7 (0111), slotId 3 passes because 7 & 3 is 3, while slotId 12 fails because 7
        // & 12 is 4.
        if ((value & slotId) == slotId)
        {
            return true;
        }
        return false;
    } 
}

public class SquadBonusMatchModel
{
    private const int MIN_SQUAD_BONUS_PARTY_COUNT = 2;
    private const float MIN_SQUAD_BONUS_PARTY_COEF = 0.2f;
    private const int SQUAD_BONUS_THREE_ACTOR_IN_PARTY = 3;
    private const float SQUAD_BONUS_THREE_ACTOR_IN_PARTY_COEF = 0.5f;
    private const float SQUAD_BONUS_FULL_PARTY_COEF = 1f;

    private string id;
    private string name;
    private string description;
    private ActorRarity rarity;
    private List<SquadBonusModel> squadBonusModels;
    /// <summary>
    /// Both constructors overwrite this default.
    /// </summary>
    private int maxMatches = MIN_SQUAD_BONUS_PARTY_COUNT;
    public SquadBonusMatchModel(SquadBonusModel _squadBonusModel, int _maxMatches)
    {
        squadBonusModels = new List<SquadBonusModel>();
        squadBonusModels.Add(_squadBonusModel);
        maxMatches = _maxMatches;
        // 4 matches map to GOAT, 3 to Boujee, and any other count, including 2, to Basic.
        if (_maxMatches == 4)
        {
            rarity = ActorRarity.GOAT;
        }
        else if (_maxMatches == SQUAD_BONUS_THREE_ACTOR_IN_PARTY)
        {
            rarity = ActorRarity.Boujee;
        }
        else
        {
            rarity = ActorRarity.Basic;
        }
        GenerateMatchBonusParams();
    }

    public SquadBonusMatchModel(SquadBonusModel _squadBonusModelPart1, SquadBonusModel _squadBonusModelPart2)
    {
        squadBonusModels = new List<SquadBonusModel>();
        squadBonusModels.Add(_squadBonusModelPart1);
        squadBonusModels.Add(_squadBonusModelPart2);
        // A pair always counts as 2 matches with LowKey rarity, whatever each bonus matched alone.
        maxMatches = MIN_SQUAD_BONUS_PARTY_COUNT;
        rarity = ActorRarity.LowKey;
        GenerateMatchBonusParams();
    }

    public string ID
    {
        get
        {
            return id;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
    }

    public ActorRarity Rarity
    {
        get
        {
            return rarity;
        }
    }

    public SquadBonusModel UniqueSquadBonusModel
    {
        get
        {
            // Null for pairs, which lets callers skip combined models.
            if (squadBonusModels.Count == 1)
            {
                return squadBonusModels[0];
            }
            return null;
        }
    }

    public SquadBonusModel LootUpdateBonusModel
    {
        get
        {
            foreach (var item in squadBonusModels)
            {
                // Returns the first bonus flagged DropLootUpdate, or null if none is flagged.
                if (item.DropLootUpdate)
                {
                    return item;
                }
            }
            return null;
        }
    }

    public int ModelsAdded
    {
        get
        {
            return squadBonusModels.Count;
        }
    }

    public int MaxMatches
    {
        get
        {
            return maxMatches;
        }
    }

    private void GenerateMatchBonusParams()
    {
        if (squadBonusModels.Count == 1)
        {
            id = string.Format("{0}", squadBonusModels[0].ID);
            name = string.Format("{0}", squadBonusModels[0].GetName());
            description = string.Format("{0}", squadBonusModels[0].GetDescription(rarity));
        }
        else
        {
            // Sorting by ID makes the combined ID independent of argument order, so IDs 7 and 3
            // give "3_7" either way; the sorted order also decides the order in which effects are
            // applied.
            squadBonusModels.Sort(delegate (SquadBonusModel x, SquadBonusModel y) {
               return x.ID.CompareTo(y.ID);
            });
            id = string.Format("{0}_{1}", squadBonusModels[0].ID, squadBonusModels[1].ID);
            name = string.Format("{0} + {1}", squadBonusModels[0].GetName(), squadBonusModels[1].GetName());
            description = string.Format("{0} + {1}", squadBonusModels[0].GetDescription(rarity), squadBonusModels[1].GetDescription(rarity));
        }
    }

    public void ApplyBonusToActor(ActorModel _modelToApply)
    {
        for (int i = 0; i < squadBonusModels.Count; i++)
        {
            var squadBonusModel = squadBonusModels[i];
            // Both bonuses of a pair use the LowKey coefficient.
            var modifiedValueCoef = squadBonusModel.GetMatchCoeficient(rarity);
            for (int j = 0; j < squadBonusModel.effects.Count; j++)
            {
                squadBonusModel.effects[j].ApplyEffectToModelSqaudBonus(_modelToApply, modifiedValueCoef);
            }
        }
    }
	
    public float GetSquadBonusMatchPower ()
    {
        float result = 0f;
        for (int i = 0; i < squadBonusModels.Count; i++)
        {
            var squadBonusModel = squadBonusModels[i];
            var modifiedValueCoef = squadBonusModel.GetMatchCoeficient(rarity);

            // Coefficients 0.5 and 0.2 on PowerLevels 10 and 20 give 5 + 4 = 9.
            result += modifiedValueCoef * squadBonusModel.PowerLevel;
        }
        
        return result;
    }
}
