/*
 * Holds one serializable squad bonus definition: tag lists that act as slots, effects, and
 * per-rarity multipliers. Matching a squad tests each actor's tags against every slot's tag list
 * and feeds the matching slot indices into a shared static SquadBonusGraph. It then wraps the
 * graph's maximum match count and actor bit mask in a SquadBonusMatchElementModel. Because every
 * instance shares that graph and each match call resets it, one call must finish before another
 * starts.
 */
using System.Collections.Generic;

[System.Serializable]
public class SquadBonusModel
{
    public int ID;

    public List<SquadBonusTagList> tagsList;
    public List<AbilityEffectModel> effects;

    public List<float> matchMultiplayertList;
    /// <summary>
    /// This graph is static, so every SquadBonusModel shares it; both match methods reset it before
    /// use.
    /// </summary>
    private static SquadBonusGraph squadBonusGraph = new SquadBonusGraph();

    #region > --------------------------- Edior
    /// <summary>
    /// Logs the name, the multiplier count, each tag list and the effect count. Null or empty lists
    /// log an "is empty" line, but a non-null empty multiplier list logs a count of 0.
    /// </summary>
    public void Log()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.None, "SquadBonusModel " + GetName());

        if (matchMultiplayertList != null)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.None, "MatchMultiplayert List:" + matchMultiplayertList.Count);
        }
        else
        {
            Logger.Log(LogMode.Normal, LoggerLogType.None, "MatchMultiplayert is empty");
        }

        if (tagsList != null && tagsList.Count > 0)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.None, "Tags:" + tagsList.Count);

            foreach (var item in tagsList)
            {
                item.Log();
            }
        }
        else
        {
            Logger.Log(LogMode.Normal, LoggerLogType.None, "Tags is empty");
        }

        if (effects != null && effects.Count > 0)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.None, "Effects:" + effects.Count);
        }
        else
        {
            Logger.Log(LogMode.Normal, LoggerLogType.None, "Effects is empty");
        }
    }
    #endregion
    public float PowerLevel;

    public string DropLootKeyUpdate;
    public bool DropLootUpdate;


    public string GetName()
    {
        // The localization key is the enum name followed by the ID, so ID 3 gives
        // SQUAD_BONUS_NAME_3.
        return LocalizationProvider.GetString(StringKey.SQUAD_BONUS_NAME_.ToString() + ID);
    }

    public string GetDescription(ActorRarity _rarity)
    {
        float matchCoeficient = GetMatchCoeficient(_rarity);

        // Each effect's description is computed with the same rarity coefficient, and the results
        // become the format arguments {0}, {1}, and so on, in order.
        string[] effcetDescription = new string[effects.Count];
        for (int i = 0; i < effects.Count; i++)
        {
            effcetDescription[i] = effects[i].DescriptionForEffect(matchCoeficient);
        }
        string desc = LocalizationProvider.GetString(StringKey.SQUAD_BONUS_DESCRIPTION_.ToString() + ID);
        // If formatting throws, for example because the template uses an index beyond the effect
        // count, the unformatted template read above is returned.
        try
        {
            desc = string.Format(LocalizationProvider.GetString(StringKey.SQUAD_BONUS_DESCRIPTION_.ToString() + ID), effcetDescription);
        }
        catch
        {
            Logger.Log(StringKey.SQUAD_BONUS_DESCRIPTION_.ToString() + ID + " has diffrent arguments and effect count");
        }

        return desc;
    }

    /// <summary>
    /// Actor index i is the list position, so null entries, and entries without a
    /// SettingsActorModel, are skipped but still hold their index in the bit mask.
    /// </summary>
    public SquadBonusMatchElementModel GetSquadBonusMatchModelForSquadActorList(List<CharacterModel> _selectedCharacters)
    {
        squadBonusGraph.Reset();

        for (int i = 0; i < _selectedCharacters.Count; i++)
        {
            if (_selectedCharacters[i] == null ||
                _selectedCharacters[i].SettingsActorModel == null)
            {
                continue;
            }

            ActorModel currentActor = _selectedCharacters[i].SettingsActorModel;
            List<int> currentActorSlotsNumbers = FindSlotsForActorTags(currentActor.Tags);
            squadBonusGraph.AddActorSlots(i, currentActorSlotsNumbers);
        }

        return new SquadBonusMatchElementModel(this, squadBonusGraph.GetMaximuMatchCount(), squadBonusGraph.GetActorPlacemantBitMask());
    }

    public SquadBonusMatchElementModel GetSquadBonusMatchModelForSquadActorList(List<ActorModel> _selectedCharacters)
    {
        squadBonusGraph.Reset();

        for (int i = 0; i < _selectedCharacters.Count; i++)
        {
            if (_selectedCharacters[i] == null)
            {
                continue;
            }

            ActorModel currentActor = _selectedCharacters[i];
            List<int> currentActorSlotsNumbers = FindSlotsForActorTags(currentActor.Tags);
            squadBonusGraph.AddActorSlots(i, currentActorSlotsNumbers);
        }

        return new SquadBonusMatchElementModel(this, squadBonusGraph.GetMaximuMatchCount(), squadBonusGraph.GetActorPlacemantBitMask());
    }

    /// <summary>
    /// Returns the index of every tag list the actor's tags fully cover. With tagsList [{a}, {a,b},
    /// {}] and actor tags [a], the result is 0 and 2, because an empty or null tag list matches any
    /// actor.
    /// </summary>
    private List<int> FindSlotsForActorTags(string[] _actorTagList)
    {
        List<int> resultSlotList = new List<int>();
        for (int i = 0; i < tagsList.Count; i++)
        {
            if (tagsList[i].IsMatchedTagsToActor(_actorTagList))
            {
                resultSlotList.Add(i);
            }
        }

        return resultSlotList;
    }

    /// <summary>
    /// Basic and LowKey use index 0, Boujee uses index 1 and GOAT uses index 2. With the list [0.5,
    /// 0.8], a GOAT needs index 2, the list is too short, and the fallback path runs.
    /// </summary>
    public float GetMatchCoeficient(ActorRarity _rarity)
    {

        // Each rarity index is read only when the list is long enough to hold it.
        if (matchMultiplayertList != null && matchMultiplayertList.Count > 0)
        {
            switch (_rarity)
            {
                case ActorRarity.Basic:
                case ActorRarity.LowKey:
                    return matchMultiplayertList[0];

                case ActorRarity.Boujee:
                    if (matchMultiplayertList.Count > 1) return matchMultiplayertList[1];
                    break;

                case ActorRarity.GOAT:
                    if (matchMultiplayertList.Count > 2) return matchMultiplayertList[2];
                    break;

                default:
                    break;
            }
        }

        UnityEngine.Debug.LogError(matchMultiplayertList.Count);

        UnityEngine.Debug.LogError("Not all matchMultiplayertList coeficints setup for " + GetName());
        // Fallback coefficient used for unlisted rarities or a list too short for the rarity.
        return 0.2f;
    }


}
