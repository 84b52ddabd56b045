/*
 * Defines the player profile in memory and its conversion to and from a dictionary of JSON strings
 * keyed by fixed "##" names. Name, token, cash, tickets, selections and similar fields live in
 * PlayerDataModelCommon, which the model exposes through pass-through properties. Characters,
 * parcels, achievements, esports data and used redeem codes are separate objects, each under its
 * own key, and characters are split into numbered chunks. LoadFromDict can apply a partial
 * dictionary onto an existing model. Wallet changes are announced through a static event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores and compares redeem codes in lower case, so matching ignores case. Add does not check for
/// a code already in the list.
/// </summary>
[Serializable]
public class UsedRedems
{
    public List<string>         usedRedeems = new List<string>();
    public void Add(string usedCode)
    {
        usedRedeems.Add(usedCode.ToLower());
    }

    public bool AlreadyUsedCode(string usedCode)
    {
        return usedRedeems.Contains(usedCode.ToLower());
    }
}

public class PlayerDataModel
{
    public const string COMMON_KEY = "##COMMON";
    /// <summary>
    /// A prefix: chunk keys append an index, such as "##CHARACTERS_0". LoadFromDict treats any key
    /// containing this text as a chunk.
    /// </summary>
    public const string CHARACTERS_KEY = "##CHARACTERS_";
    /// <summary>
    /// PlayerPrefs-only count of chunk keys. This name does not contain CHARACTERS_KEY, so it is
    /// never taken for a chunk.
    /// </summary>
    public const string CHARACTERS_KEY_LOCAL_COUNT = "##DICT_CHARACTERS_COUNT";
    public const string PARCELS_KEY = "##PARCELS";
    public const string ACHIEVEMENTS_KEY = "##ACHIEVEMENTS";
    public const string ESPORTS_KEY = "##ESPORTS";
    public const string ESPORTS_RAITING_KEY = "##ESPORTS_RAITING";
    public const string REDEEMS_USED = "##USED_REDEEMS";

    private PlayerDataModelCommon playerDataModelCommon;
    public PlayerCharactersKeeper Characters;
    public PlayerParcelsKeeper Parcels;
    public AchievemntsHolder Achievements;
    public ESportsHolder ESports;
    public ESportsRaiting ESportsRaiting;
    public UsedRedems UsedRedemCodes;

    /// <summary>
    /// Gives a new player an identity: one random GUID builds both Name and AccessToken.
    /// LoadFromDict also runs this constructor, then replaces every part through its object
    /// initializer.
    /// </summary>
    public PlayerDataModel()
    {
        playerDataModelCommon = new PlayerDataModelCommon();
        string uid = System.Guid.NewGuid().ToString();
        Name = string.Format("player-{0}", uid);
        AccessToken = string.Format("player-{0}-{1}", uid, "!!@#TOCKEN");
        SelectedCharacters = new SelectedCharactersCollection();
        Characters = new PlayerCharactersKeeper();
        Parcels = new PlayerParcelsKeeper();
        Achievements = new AchievemntsHolder()
        {
            Achievements = AchievementManager.GetEmptyModels()
        };
        ESports = new ESportsHolder();
        ESportsRaiting = new ESportsRaiting();
        UsedRedemCodes = new UsedRedems();
    }

    public PlayerDataModelCommon PlayerDataModelCommon
    {
        get
        {
            return playerDataModelCommon;
        }

        set
        {
            playerDataModelCommon = value;
        }
    }

    public string Name
    {
        get
        {
            return playerDataModelCommon.Name;
        }

        set
        {
            playerDataModelCommon.Name = value;
        }
    }

    public string AccessToken
    {
        get
        {
            return playerDataModelCommon.AccessToken;
        }

        set
        {
            playerDataModelCommon.AccessToken = value;
        }
    }

    /// <summary>
    /// Returns a new Cash built from the stored value, not the stored object itself. Changes go
    /// through AddCash and RemoveCash, which also raise the wallet event.
    /// </summary>
    public Cash Cash
    {
        get
        {
            return new Cash(playerDataModelCommon.Cash);
        }

        set
        {
            playerDataModelCommon.Cash = value;
        }
    }

    public SelectedCharactersCollection SelectedCharacters
    {
        get
        {
            return playerDataModelCommon.SelectedCharactersCollection;
        }

        set
        {
            playerDataModelCommon.SelectedCharactersCollection = value;
        }
    }

    /// <summary>
    /// Static, so it is shared by every PlayerDataModel, including the temporary ones built by
    /// LoadFromDict.
    /// </summary>
    public static event Callbacks.CashCallback onWalletChangeCallback;

    public PlayerTicketsKeeper Tickets
    {
        get { return playerDataModelCommon.Tickets; }
        set { playerDataModelCommon.Tickets = value; }
    }

    public DailyRewardModel DailyRewardModel
    {
        get { return playerDataModelCommon.DailyRewardModel; }
        set { playerDataModelCommon.DailyRewardModel = value; }
    }

    /// <summary>
    /// With _modelToUpdate null, builds a full model from _data. Otherwise it starts from that
    /// model's parts, and keys missing from _data leave those parts as they were. Character chunks
    /// are merged by ID. Every other key replaces its whole part. Keys that fail to parse are
    /// logged and skipped.
    /// </summary>
    public static PlayerDataModel LoadFromDict(Dictionary<string, string> _data, PlayerDataModel _modelToUpdate)
    {
        PlayerDataModelCommon _rPlayerDataModelCommon = _modelToUpdate == null ? new PlayerDataModelCommon() : _modelToUpdate.PlayerDataModelCommon;
        PlayerCharactersKeeper _rPlayerCharactersKeeper = _modelToUpdate == null ? new PlayerCharactersKeeper() : _modelToUpdate.Characters;
        PlayerParcelsKeeper _rPlayerParcelsKeeper = _modelToUpdate == null ? new PlayerParcelsKeeper() : _modelToUpdate.Parcels;
        AchievemntsHolder _rAchievemntsHolder = _modelToUpdate == null ? new AchievemntsHolder()
        {
            Achievements = AchievementManager.GetEmptyModels()
        } : _modelToUpdate.Achievements;
        
        ESportsHolder _rESportsHolder = _modelToUpdate == null ? new ESportsHolder() : _modelToUpdate.ESports;
        ESportsRaiting _rESportsRaiting = _modelToUpdate == null ? new ESportsRaiting() : _modelToUpdate.ESportsRaiting;
        // Unlike the other parts, the existing redeem list is also checked for null before it is
        // reused.
        UsedRedems _UsedRedemCodes = _modelToUpdate == null || _modelToUpdate.UsedRedemCodes == null ? new UsedRedems() : _modelToUpdate.UsedRedemCodes;

        foreach (KeyValuePair<string, string> _pair in _data)
        {
            if (_pair.Key.Contains(PlayerDataModel.CHARACTERS_KEY))
            {
                try
                {
                    if (!String.IsNullOrEmpty(_pair.Value))
                    {
                        PlayerCharactersKeeperPart charactersPart = JsonUtility.FromJson<PlayerCharactersKeeperPart>(_pair.Value);
                        // Merging through AddPartOfPlayfabNode means loading one chunk into an
                        // existing keeper keeps characters from the other chunks.
                        _rPlayerCharactersKeeper.AddPartOfPlayfabNode(charactersPart.CharactersPart);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, "can not parse data from playerprefs ", _pair.Key, " error = ", ex.Message);
                }
                
            }
            else
            {
                try
                {
                    switch (_pair.Key)
                    {
                        case ACHIEVEMENTS_KEY:
                            _rAchievemntsHolder = JsonUtility.FromJson<AchievemntsHolder>(_pair.Value);
                            break;
                        case COMMON_KEY:
                            _rPlayerDataModelCommon = JsonUtility.FromJson<PlayerDataModelCommon>(_pair.Value);
                        
                            // Subscribers get the just-parsed cash and tickets before the new
                            // model is returned or assigned anywhere.
                            if (onWalletChangeCallback != null)
                            {
                                onWalletChangeCallback(_rPlayerDataModelCommon.Cash, _rPlayerDataModelCommon.Tickets);
                            }
                            break;
                        case PARCELS_KEY:
                            _rPlayerParcelsKeeper = JsonUtility.FromJson<PlayerParcelsKeeper>(_pair.Value);
                            break;
                        case ESPORTS_KEY:
                            _rESportsHolder = JsonUtility.FromJson<ESportsHolder> (_pair.Value);
                            break;
                        case ESPORTS_RAITING_KEY:
                            _rESportsRaiting = JsonUtility.FromJson<ESportsRaiting>(_pair.Value);
                            break;
                        case REDEEMS_USED:
                            _UsedRedemCodes = JsonUtility.FromJson<UsedRedems>(_pair.Value);
                            break;
                        default:
                            Logger.Log(LogMode.Error, LoggerLogType.Parsing, _pair + " strange key in playerModelData");
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, "can not parse data from playerprefs ", _pair.Key, " error = ", ex.StackTrace, " \n --- \n", _pair.Value);
                }
            }
        }

        // Run once, after all keys are applied, because the character and ticket lookups are
        // rebuilt from their lists and JSON does not restore them.
        _rPlayerCharactersKeeper.ConvertToDictionary();
        _rPlayerDataModelCommon.ConvertToDictionary();

        // When _modelToUpdate was given, its unchanged parts are shared by reference with this new
        // model.
        return new PlayerDataModel()
        {
            PlayerDataModelCommon = _rPlayerDataModelCommon,
            Characters = _rPlayerCharactersKeeper,
            Parcels = _rPlayerParcelsKeeper,
            Achievements = _rAchievemntsHolder,
            ESports = _rESportsHolder,
            ESportsRaiting = _rESportsRaiting,
            UsedRedemCodes = _UsedRedemCodes
        };
    }

    /// <summary>
    /// Always yields the same six keys, even when a part is empty; characters are saved separately.
    /// </summary>
    public static Dictionary<string, string> SavePlayerToSave(PlayerDataModel _playerToSave)
    {
        Dictionary<string, string> _dictToSave = new Dictionary<string, string>();

        _dictToSave.Add(PlayerDataModel.COMMON_KEY, JsonUtility.ToJson(_playerToSave.PlayerDataModelCommon));
        _dictToSave.Add(PlayerDataModel.PARCELS_KEY, JsonUtility.ToJson(_playerToSave.Parcels));
        _dictToSave.Add(PlayerDataModel.ACHIEVEMENTS_KEY, JsonUtility.ToJson(_playerToSave.Achievements));
        _dictToSave.Add(PlayerDataModel.ESPORTS_KEY, JsonUtility.ToJson(_playerToSave.ESports));
        _dictToSave.Add(PlayerDataModel.ESPORTS_RAITING_KEY, JsonUtility.ToJson(_playerToSave.ESportsRaiting));
        _dictToSave.Add(PlayerDataModel.REDEEMS_USED, JsonUtility.ToJson(_playerToSave.UsedRedemCodes));

        return _dictToSave;
    }

    public static Dictionary<string, string> CharacterDictionaryToSave(PlayerDataModel _playerToSave)
    {
        Dictionary<string, string> _dictToSave = new Dictionary<string, string>();

        // Example: 51 characters give 51 / 25 = 2.04, rounded up to 3 chunks. 0 characters give 0
        // chunks and an empty dictionary.
        int partCount = Mathf.CeilToInt(_playerToSave.Characters.Characters.Count / (float)PlayerCharactersKeeper.CHARACTERS_IN_PLAYFAB_NODE);
        for(int i=0;i<partCount;i++)
        {
            string key = string.Format("{0}{1}", CHARACTERS_KEY, i);
            PlayerCharactersKeeperPart part = new PlayerCharactersKeeperPart
            {
                CharactersPart = _playerToSave.Characters.GetPartOfPlayfabNode(i * PlayerCharactersKeeper.CHARACTERS_IN_PLAYFAB_NODE)
            };
            _dictToSave.Add(key, JsonUtility.ToJson(part));
        }

        return _dictToSave;
    }

    /// <summary>
    /// Sets up a brand-new player from InitialSetting. It grants the starting squad without events,
    /// adds starting coins, gems and tickets, grants starting parcels and sets every esports rating
    /// to the initial rank.
    /// </summary>
    public void FirstStartInitialization()
    {
        foreach (string _s in SettingsProvider.Instance.InitialSetting.InitialSquadMembers)
        {
            Characters.OpenCharacter(_s, false);
        }
        
        // Adds directly to the common cash instead of calling AddCash, so no wallet event is
        // raised.
        playerDataModelCommon.Cash += new Cash(SettingsProvider.Instance.InitialSetting.Coins, SettingsProvider.Instance.InitialSetting.Gems);
        playerDataModelCommon.Tickets.AddTickets(TicketType.ESport_1, SettingsProvider.Instance.InitialSetting.Tickets);

        foreach (ParcelModel _p in SettingsProvider.Instance.InitialSetting.Parcels)
        {
            Parcels.Add(_p.ContainerName, _p.count, false);
        }

        foreach (ESportsRaitingRecord _record in ESportsRaiting.Raitings)
        {
            _record.eSportRaiting = SettingsProvider.Instance.InitialSetting.InitialEsportRank;
        }        

        InventoryManager.SaveLocal();
    }

    /// <summary>
    /// Grants every actor in settings with events on; actors already owned go through
    /// OpenCharacter's repeat path. It then adds 100 tickets of each of the four ESport types and
    /// saves everything.
    /// </summary>
    public void DebugInitialization()
    {
        foreach (ActorModel _s in SettingsProvider.Instance.Actors.ListOfActors)
        {
            Characters.OpenCharacter(_s.ID, true);           
        }

        InventoryManager.AddTickets(TicketType.ESport_1, 100);
        InventoryManager.AddTickets(TicketType.ESport_2, 100);
        InventoryManager.AddTickets(TicketType.ESport_3, 100);
        InventoryManager.AddTickets(TicketType.ESport_4, 100);

        InventoryManager.SaveAll();
    }

    /// <summary>
    /// Returns whatever ESportsRaiting.AddRaiting returns for the tournament's score points.
    /// </summary>
    public int SetTournamentPoints(ESportTournamentResult tournamenrResult)
    {
        return ESportsRaiting.AddRaiting(tournamenrResult.scorePoints, tournamenrResult.tournamentId);
    }

    /// <summary>
    /// Of the three grants, only cash goes through AddCash and raises the wallet event here.
    /// </summary>
    public void AddAwardModel(AwardModel modelToAdd)
    {
        Tickets.AddTickets(modelToAdd.tickets);
        Parcels.Add(modelToAdd.parcels);

        AddCash(new Cash(modelToAdd.coinsAward, modelToAdd.gemsAward));
    }

    /// <summary>
    /// Relies on the Cash &gt;= operator to compare the held amount with _cash.
    /// </summary>
    public bool HasCash(Cash _cash)
    {
        if (playerDataModelCommon.Cash >= _cash)
        {
            return true;
        }
        return false;
    }

    public void AddCash(Cash _cash)
    {
        playerDataModelCommon.Cash += _cash;

        // Tickets are passed as null, so wallet subscribers must accept a null tickets keeper.
        WalletUpdatedEvent(playerDataModelCommon.Cash, null);
    }

    public void RemoveCash(Cash _cash)
    {
        playerDataModelCommon.Cash -= _cash;

        WalletUpdatedEvent(playerDataModelCommon.Cash, null);
    }

    /// <summary>
    /// Static and public, so code that changes cash or tickets elsewhere can announce it through
    /// the same event.
    /// </summary>
    public static void WalletUpdatedEvent(Cash _newCash, PlayerTicketsKeeper ticketsKeeper)
    {
        if (onWalletChangeCallback != null)
        {
            onWalletChangeCallback(_newCash, ticketsKeeper);
        }
    }
}

/// <summary>
/// Serialized as one JSON value under COMMON_KEY. The constructor gives every field a non-null
/// default.
/// </summary>
[Serializable]
public class PlayerDataModelCommon
{
    public string Name;
    public string AccessToken;
    public Cash Cash;
    public SelectedCharactersCollection SelectedCharactersCollection;
    public PlayerTicketsKeeper Tickets;
    public DailyRewardModel DailyRewardModel;
    public PlayerDataAccountModel PlayerDataAccountModel ;
    public PlayerDataRollModel PlayerDataRollModel;

    public PlayerDataModelCommon()
    {
        Name = String.Empty;
        AccessToken = String.Empty;
        Cash = new Cash();
        SelectedCharactersCollection = new SelectedCharactersCollection();
        Tickets = new PlayerTicketsKeeper();
        DailyRewardModel = new DailyRewardModel();
        PlayerDataAccountModel = new PlayerDataAccountModel();
        PlayerDataRollModel = new PlayerDataRollModel();
    }

    /// <summary>
    /// Tickets are the only part of the common group whose lookup needs rebuilding after
    /// deserialization.
    /// </summary>
    public void ConvertToDictionary()
    {
        Tickets.ConvertToDictionary();
    }

    /// <summary>
    /// Creates the roll model when the field is null, then looks up the entry for _levelName in it.
    /// </summary>
    public PlayerDataRollLevelModel GetPlayerDataRollLevelModel(string _levelName)
    {
        if(PlayerDataRollModel == null)
        {
            PlayerDataRollModel = new PlayerDataRollModel();
        }

        return PlayerDataRollModel.GetPlayerDataRollLevelModel(_levelName);
    }
}
