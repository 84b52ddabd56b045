/*
 * Loads the game's settings sections from JSON and exposes each one as a property of a single
 * shared instance. LoadSettings reads the version file and the initial player setting first. It
 * then sends the actor pack and the character collection through an ActorsPackResolver, and every
 * SECTIONS entry through ApplySection. ReloadSettingsFromServer later fetches the title data,
 * applies only the keys that version.Compare reports, and then adopts the server's version. Local
 * and server JSON take the same Parse and ApplySection path, so each section's preparer runs
 * whichever source the data came from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every settings section. The shipped copy is read from Resources/Settings/Jsons (one file
/// per section, named after its key in lower case); sections the server's title data holds in a
/// newer version then replace it.
/// </summary>
public class SettingsProvider
{
    /// <summary>
    /// The constructor is private, so other classes reach the settings only through this field.
    /// </summary>
    public static readonly SettingsProvider Instance = new SettingsProvider();

    private const string SETTINGS_PATH = "Settings/Jsons/";
    private const string VERSION_FILE = "version";
    private const string INITIAL_SETTING_FILE = "initialsetting";

    /// <summary>
    /// Sections parsed on their own; actors and the character collection go through
    /// ActorsPackResolver.
    /// </summary>
    private static readonly string[] SECTIONS =
    {
        SettingsVersion.SETTING_ABILITIES,
        SettingsVersion.SETTING_SQAUDS,
        SettingsVersion.SETTING_DIFFICULTIES,
        SettingsVersion.SETTING_ROLL_LOOT,
        SettingsVersion.SETTING_SQUAD_BONUSES,
        SettingsVersion.SETTING_SHOP_COLLECTION,
        SettingsVersion.SETTING_ESPORT,
        SettingsVersion.SETTING_DAILYREWARD,
        SettingsVersion.SETTING_GAME_OBJECTIVES_COLLECTION,
        SettingsVersion.SETTING_REROLL
    };

    /// <summary>
    /// The version of the data now applied. It is null until LoadSettings runs, and
    /// ApplyServerSettings calls Compare on it, so LoadSettings must come before any server reload.
    /// </summary>
    private SettingsVersion version;

    public ActorsCollection Actors { get; private set; }
    public AbilitiesCollection Abilities { get; private set; }
    public SquadsCollection Squads { get; private set; }
    public SquadBonusCollection SquadsBonus { get; private set; }
    public DifficultyCollection Difficulties { get; private set; }
    public RollLootCollection RollLoot { get; private set; }
    public ShopItemsCollection ShopCollection { get; private set; }
    public DailyAwardCollection DailyRewardCollection { get; private set; }
    public GameObjectivesCollection GameObjectivesCollection { get; private set; }
    public ReRollCollection ReRollCollection { get; private set; }
    public InitialPlayerDataSetting InitialSetting { get; private set; }
    public CharacterCollectionList CharacterCollectionList { get; private set; }
    public ESportCollection ESportCollection { get; private set; }

    private SettingsProvider() { }

    /// <summary>
    /// Synchronous: every section is parsed and prepared before onLoaded runs and before this
    /// returns.
    /// </summary>
    public void LoadLocalSettings(Callbacks.EmptyCallback onLoaded)
    {
        LoadSettings();
        Logger.Log(LogMode.Normal, LoggerLogType.Settings, "local settings loaded");
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    public void LoadSettings()
    {
        // A version file that fails to parse yields an empty SettingsVersion rather than null, so
        // a later Compare still has an object to work on.
        version = Parse(LoadText(VERSION_FILE), new SettingsVersion());
        // The current value passed in is null, so an unparsable file leaves InitialSetting null.
        InitialSetting = Parse<InitialPlayerDataSetting>(LoadText(INITIAL_SETTING_FILE), null);

        ActorsPackResolver resolver = new ActorsPackResolver();
        resolver.AddActorsPack(LoadText(SettingsVersion.SETTING_ACTORS.ToLowerInvariant()));
        resolver.AddCharacterCollection(LoadText(SettingsVersion.SETTING_CHARACTERS_COLLECTION.ToLowerInvariant()));
        ApplyActors(resolver);

        foreach (string key in SECTIONS)
        {
            // Each resource is named after its section key in lower case, while ApplySection is
            // matched on the key as written.
            ApplySection(key, LoadText(key.ToLowerInvariant()));
        }
    }

    /// <summary>
    /// Reads the server's title data and applies the sections whose version there is newer.
    /// onDone runs whether this succeeds or fails.
    /// </summary>
    public void ReloadSettingsFromServer(Callbacks.EmptyCallback onDone)
    {
        AccountManager.ClientGetTitleData(delegate (PlayFab.ClientModels.GetTitleDataResult result)
        {
            try
            {
                // An exception thrown while applying is logged and swallowed so that onDone still
                // runs. Sections applied before the throw stay applied, and version is not
                // advanced, because the assignment at the end is never reached.
                ApplyServerSettings(result.Data);
            }
            catch (Exception e)
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not apply server settings ", e.Message);
            }
            onDone();
        }, delegate (PlayFab.PlayFabError error)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not load server settings ", error);
            onDone();
        });
    }

    /// <summary>
    /// Title data keys are the section keys. A stale character collection also brings the actor
    /// pack keys listed in the local version (see SettingsVersion.Compare).
    /// </summary>
    private void ApplyServerSettings(Dictionary<string, string> _settings)
    {
        string json;
        if (_settings == null || !_settings.TryGetValue(SettingsVersion.SETTING_VERSION_NUMBER, out json))
        {
            return;
        }
        // Null is passed as the current value, so a broken version entry returns null and nothing
        // is applied.
        SettingsVersion serverVersion = Parse<SettingsVersion>(json, null);
        if (serverVersion == null)
        {
            return;
        }

        ActorsPackResolver resolver = new ActorsPackResolver();
        // Each stale key is routed: the character collection goes to the resolver, SECTIONS keys
        // are applied at once, and any other key is fed to the resolver as an actor pack.
        foreach (string key in version.Compare(serverVersion, false))
        {
            if (!_settings.TryGetValue(key, out json))
            {
                // The local copy of that section stays as it is, and the loop goes on with the
                // remaining keys.
                Logger.Log(LogMode.Warning, LoggerLogType.Settings, "server has no settings section ", key);
            }
            else if (key == SettingsVersion.SETTING_CHARACTERS_COLLECTION)
            {
                resolver.AddCharacterCollection(json);
            }
            else if (Array.IndexOf(SECTIONS, key) >= 0)
            {
                ApplySection(key, json);
            }
            else
            {
                resolver.AddActorsPack(json);
            }
        }

        // When the resolver is not initialized, Actors and CharacterCollectionList keep their
        // current values.
        if (resolver.IsInitialized)
        {
            ApplyActors(resolver);
        }
        // This runs after the loop even when some sections were missing from the title data.
        version = serverVersion;
    }

    /// <summary>
    /// Takes the resolver's actors and character collection when they validate; the collection
    /// is sorted and linked to the actors.
    /// </summary>
    private void ApplyActors(ActorsPackResolver _resolver)
    {
        _resolver.CheckValidation();
        // When validation fails, neither actors nor the collection are replaced, so the two never
        // come from different data sets.
        if (!_resolver.IsValid)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "actors settings are not valid");
            return;
        }

        // A null part of the resolver keeps the current value, so a partial reload replaces only
        // what it carries.
        if (_resolver.Actors != null)
        {
            Actors = _resolver.Actors;
        }

        if (_resolver.CharacterCollectionList != null)
        {
            CharacterCollectionList = _resolver.CharacterCollectionList;
            // This runs only after the collection has been assigned and the validation has passed.
            _resolver.ConvertCharacteListToDictionary();
        }
    }

    /// <summary>
    /// Replaces one section and runs its preparer; unparsable JSON keeps the current section.
    /// </summary>
    private void ApplySection(string _key, string _json)
    {
        // A key with no case here is ignored without a log.
        switch (_key)
        {
            case SettingsVersion.SETTING_ABILITIES:
                // The preparer runs only on a freshly parsed object, never again on the section
                // that is kept.
                Abilities = Parse(_json, Abilities, s => s.ConvertListToDictionary());
                break;
            case SettingsVersion.SETTING_SQAUDS:
                Squads = Parse(_json, Squads, s => s.Prepare());
                break;
            case SettingsVersion.SETTING_DIFFICULTIES:
                Difficulties = Parse(_json, Difficulties);
                break;
            case SettingsVersion.SETTING_ROLL_LOOT:
                RollLoot = Parse(_json, RollLoot, s => s.CacheData());
                break;
            case SettingsVersion.SETTING_SQUAD_BONUSES:
                SquadsBonus = Parse(_json, SquadsBonus, s => s.ConvertListToDictionary());
                break;
            case SettingsVersion.SETTING_SHOP_COLLECTION:
                ShopCollection = Parse(_json, ShopCollection, s => s.ConvertToDictionary());
                break;
            case SettingsVersion.SETTING_ESPORT:
                ESportCollection = Parse(_json, ESportCollection);
                break;
            case SettingsVersion.SETTING_DAILYREWARD:
                DailyRewardCollection = Parse(_json, DailyRewardCollection, s => s.Convert());
                break;
            case SettingsVersion.SETTING_GAME_OBJECTIVES_COLLECTION:
                GameObjectivesCollection = Parse(_json, GameObjectivesCollection);
                break;
            case SettingsVersion.SETTING_REROLL:
                ReRollCollection = Parse(_json, ReRollCollection);
                break;
        }
    }

    private static T Parse<T>(string _json, T _current, Action<T> _prepare = null) where T : class
    {
        T parsed = null;
        // A failed parse and JSON that parses to null both fall back to _current, so the caller
        // always gets either the new object or the old one.
        if (!SerializationUtils.TryParse(_json, ref parsed) || parsed == null)
        {
            return _current;
        }
        if (_prepare != null)
        {
            _prepare(parsed);
        }
        return parsed;
    }

    private static string LoadText(string _file)
    {
        // For example, VERSION_FILE loads the TextAsset "Settings/Jsons/version" from Resources.
        return Resources.Load<TextAsset>(SETTINGS_PATH + _file).text;
    }
}
