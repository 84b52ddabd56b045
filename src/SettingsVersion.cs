/*
 * Holds a version number for each settings section and compares two such records to find the
 * sections that need reloading. Compare returns the section name constants, in a fixed order, for
 * every section whose version here is lower than in the other record. The Actors list is not a
 * version number. Compare uses it only when the character collection version has risen and the
 * comparison is not local.
 */
using System.Collections.Generic;

[System.Serializable]
public class SettingsVersion
{
    public int Abilities;
    public int Squads;
    public int Difficulties;
    public int RollLoot;
    public int SquadsBonus;
    public int CharacterCollectionList;
    public int ShopCollection;
    public int ESportCollection;
    public int DailyRewardCollection;
    public int GameObjectivesCollection;
    public int ReRollCollection;
    /// <summary>
    /// Strings copied as they are into Compare's result when the character collection version is
    /// newer and isLocal is false.
    /// </summary>
    public List<string> Actors = new List<string>();
    // versions control
    // any field here is version number in int
    public const string SETTING_VERSION_NUMBER = "VersionNumber";
    public const string SETTING_ACTORS = "Actors";
    public const string SETTING_ABILITIES = "Abilities";
    public const string SETTING_SQAUDS = "Squads";
    public const string SETTING_DIFFICULTIES = "Difficulties";
    public const string SETTING_ROLL_LOOT = "RollLoot";
    public const string SETTING_SQUAD_BONUSES = "SquadsBonus";
    public const string SETTING_CHARACTERS_COLLECTION = "CharacterCollectionList";
    public const string SETTING_SHOP_COLLECTION = "ShopCollection";
    public const string SETTING_ESPORT  = "ESportCollection";
    public const string SETTING_DAILYREWARD = "DailyRewardCollection";
    public const string SETTING_GAME_OBJECTIVES_COLLECTION = "GameObjectivesCollection";
    public const string SETTING_REROLL = "ReRollCollection";

    /// <summary>
    /// Only a strictly lower version here counts. For example, Abilities 3 against 4 adds
    /// "Abilities", while 4 against 4 or 5 against 4 adds nothing. other must not be null, because
    /// its fields are read directly.
    /// </summary>
    public List<string> Compare(SettingsVersion other, bool isLocal)
    {
        List<string> _changedSettings = new List<string>();

        if (this.Abilities < other.Abilities)
        {
            _changedSettings.Add(SETTING_ABILITIES);
        }

        if (this.Squads < other.Squads)
        {
            _changedSettings.Add(SETTING_SQAUDS);
        }
            
        if (this.Difficulties < other.Difficulties)
        {
            _changedSettings.Add(SETTING_DIFFICULTIES);
        }
            
        if (this.RollLoot < other.RollLoot)
        {
            _changedSettings.Add(SETTING_ROLL_LOOT);
        }
            
        if (this.SquadsBonus < other.SquadsBonus)
        {
            _changedSettings.Add(SETTING_SQUAD_BONUSES);
        }

        // When the character collection version is newer, a local comparison also adds the single
        // Actors key. A remote one instead adds every entry of this record's Actors list.
        if (this.CharacterCollectionList < other.CharacterCollectionList)
        {
            _changedSettings.Add(SETTING_CHARACTERS_COLLECTION);
            if (isLocal)
            {
                _changedSettings.Add(SETTING_ACTORS);
            }
            else
            {
                _changedSettings.AddRange(this.Actors);
            }
        }

        if (this.ShopCollection < other.ShopCollection)
        {
            _changedSettings.Add(SETTING_SHOP_COLLECTION);
        }

        if (this.ESportCollection < other.ESportCollection)
        {
            _changedSettings.Add(SETTING_ESPORT);
        }

        if (this.DailyRewardCollection < other.DailyRewardCollection)
        {
            _changedSettings.Add(SETTING_DAILYREWARD);
        }

        if (this.GameObjectivesCollection < other.GameObjectivesCollection)
        {
            _changedSettings.Add(SETTING_GAME_OBJECTIVES_COLLECTION);
        }

        if (this.ReRollCollection < other.ReRollCollection)
        {
            _changedSettings.Add(SETTING_REROLL);
        }

        return _changedSettings;
    }
}
