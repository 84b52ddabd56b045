/*
 * Holds the single PlayerDataModel and moves it between memory, encrypted PlayerPrefs and PlayFab
 * user data. LoginToPlayfab first loads local prefs, or creates, initializes and saves a new
 * model. It then logs in with the model's access token. On success it fetches the remote user
 * data, merges keys newer than the last local save, and writes the result both locally and
 * remotely. Data is saved in two groups: fixed common keys and numbered character chunk keys.
 * Every local write records the current time under LAST_DATA_UPDATE_TIME, and later remote loads
 * compare against it.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayerData
{
    /// <summary>
    /// PlayerPrefs key holding the encrypted seconds value of the last local write.
    /// </summary>
    private const string LAST_DATA_UPDATE_TIME_KEY = "LAST_DATA_UPDATE_TIME";
    private static PlayerData instance;
    private AccountManager accountManager;
    private PlayerDataModel dataModel;
    /// <summary>
    /// MinValue makes every remote record count as newer until local data has been loaded or saved.
    /// </summary>
    private DateTime LastUpdatedLocalData = DateTime.MinValue;

    private PlayerData()
    {
        accountManager = new AccountManager();
    }

    public static PlayerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerData();
            }
            return instance;
        }
    }


    public AccountManager AccountManager
    {
        get
        {
            return accountManager;
        }
    }

    public PlayerDataModel DataModel
    {
        get
        {
            return dataModel;
        }
    }

    /// <summary>
    /// Order matters here: local data must be loaded, or a new model created, before login, because
    /// the login uses dataModel.AccessToken.
    /// </summary>
    public void LoginToPlayfab(Callbacks.LoginResultCallbackCallback _onLoginOk, Callbacks.EmptyCallback _onLoginFailed)
    {
        LoadAllLocalData();
        // dataModel is still null here when no local prefs exist or parsing them failed.
        if (dataModel == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.GamePlay, "no player data, create new");
            dataModel = new PlayerDataModel();
            dataModel.FirstStartInitialization();
            SaveLocal();
            // A new player's data is written to both local groups before the first login.
            SaveCharactersDictionaryLocal();
            this.AccountManager.LocalAccountLoaded();
        }

        AccountManager.CustomClientLogin(dataModel.AccessToken, (LoginResult result) =>
        {
            if (result.NewlyCreated)
            {
                Logger.Log(LogMode.Warning, LoggerLogType.Playfab, "new user created!");
            }
            accountManager.SetupAccountInfo(result.InfoResultPayload.AccountInfo);
            // Merging happens in the callback of the remote fetch. _onLoginOk is called after that
            // fetch is started.
            LoadUserRemoteDataAndSave();
            if (_onLoginOk != null)
            {
                _onLoginOk(result);
            }
        }, (PlayFabError error) =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not login ", error);
            if (_onLoginFailed != null)
            {
                _onLoginFailed();
            }
        });
    }

    /// <summary>
    /// Wraps LoginToPlayfab for callers that do not need the LoginResult.
    /// </summary>
    public void Relogin(Callbacks.EmptyCallback _onLoginOk, Callbacks.EmptyCallback _onLoginFailed)
    {
        LoginToPlayfab((LoginResult _loginResult) =>
        {
            if (_onLoginOk != null)
            {
                _onLoginOk();
            }
        },
        _onLoginFailed);
    }

    /// <summary>
    /// Each remote key is merged on its own, and only when its LastUpdated is later than
    /// LastUpdatedLocalData. For example, with a local save at 10:00, COMMON updated remotely at
    /// 11:00 and PARCELS at 09:00, only COMMON is applied. forceLoadAllRemoteData starts from a new
    /// model and applies every key.
    /// </summary>
    public void LoadUserRemoteDataAndSave(bool forceLoadAllRemoteData = false)
    {
        AccountManager.GetCurrentUserData(delegate(Dictionary<string, UserDataRecord> userData)
        {
            if (forceLoadAllRemoteData)
            {
                dataModel = new PlayerDataModel();
            }
            if (userData != null)
            {
                foreach (KeyValuePair<string, UserDataRecord> pair in userData)
                {
                    if (pair.Value.LastUpdated > LastUpdatedLocalData || forceLoadAllRemoteData)
                    {
                        // Each LoadFromDict call returns a new PlayerDataModel that shares the
                        // previous one's untouched parts, and each call also rebuilds the
                        // character and ticket dictionaries.
                        dataModel = PlayerDataModel.LoadFromDict(new Dictionary<string, string>
                        {
                            {
                                pair.Key,
                                pair.Value.Value
                            }
                        }, dataModel);
                    }
                }
            }

            // The merged result is written back locally and remotely before RemoteAccountLoaded is
            // signalled.
            SaveAll();
            accountManager.RemoteAccountLoaded();
        },
        delegate(PlayFabError error)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "LoadUserRemoteDataAndSave fail ", error);
        });
    }

    public void GetAccountInfo(Callbacks.AccountInfoCallback _accountInfoCallback, Callbacks.PlayFabErrorCallback _errorCallback = null)
    {
        AccountManager.GetAccountInfo(delegate(GetAccountInfoResult _result)
        {
            accountManager.SetupAccountInfo(_result.AccountInfo);
            if (_accountInfoCallback != null)
            {
                _accountInfoCallback(_result);
            }
        },
        delegate(PlayFabError _error)
        {
            if (_errorCallback != null)
            {
                _errorCallback(_error);
            }
        });
    }

    /// <summary>
    /// Writes both groups to PlayerPrefs only; nothing is sent to PlayFab.
    /// </summary>
    public void SaveLocalData()
    {
        SaveLocal(PlayerDataModel.SavePlayerToSave(dataModel));
        SaveCharactersDictionaryLocal(PlayerDataModel.CharacterDictionaryToSave(dataModel));
    }

    /// <summary>
    /// The common-group save returns early when the user is not logged in. The character save has
    /// no such check.
    /// </summary>
    public void SaveAll()
    {
        SaveRemoteData();
        SaveCharactersDataRemote();
    }

    public void SaveRemoteData()
    {
        if (!AccountManager.UserLogedIn)
        {
            Debug.Log("skip saved");
            return;
        }
        // The common group is written to PlayerPrefs first, then sent to PlayFab.
        Dictionary<string, string> _dictToSave = PlayerDataModel.SavePlayerToSave(dataModel);
        SaveLocal(_dictToSave);
        SaveRemoteData(_dictToSave);
    }

    public void SaveCharactersDataRemote()
    {
        Dictionary<string, string> _dictToSave = PlayerDataModel.CharacterDictionaryToSave(dataModel);
        SaveCharactersDictionaryLocal(_dictToSave);
        SaveRemoteData(_dictToSave);
    }

    /// <summary>
    /// An empty dictionary sends nothing, which is the case for a player with zero characters,
    /// since that gives zero chunks.
    /// </summary>
    public void SaveRemoteData(Dictionary<string, string> _dictToSave)
    {
        if (_dictToSave.Count == 0)
            return;

        AccountManager.SetUserData(_dictToSave, delegate(PlayFabError error)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not save player data ", error);
        });
        // Cash is also pushed as virtual currency, but only when the common group is part of this
        // save.
        if (_dictToSave.ContainsKey("##COMMON"))
        {
            AccountManager.SaveVirtualCurrencyToServer(dataModel.Cash, null, null);
        }
    }

    public void SaveCharactersDictionaryLocal()
    {
        SaveCharactersDictionaryLocal(PlayerDataModel.CharacterDictionaryToSave(dataModel));
    }

    public void SaveLocal()
    {
        SaveLocal(PlayerDataModel.SavePlayerToSave(dataModel));
    }

    /// <summary>
    /// Reads the six fixed keys, then as many character chunk keys as the stored count says (1 if
    /// the count is missing). Any exception is logged and leaves dataModel unchanged, and
    /// LocalAccountLoaded is then not called.
    /// </summary>
    private void LoadAllLocalData()
    {
        if (!PlayerPrefs.HasKey("##COMMON"))
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Parsing, "no player prefs, return");
            return;
        }

        try
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict.Add(PlayerDataModel.COMMON_KEY, PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(PlayerDataModel.COMMON_KEY)));
            dict.Add(PlayerDataModel.PARCELS_KEY, PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(PlayerDataModel.PARCELS_KEY)));
            dict.Add(PlayerDataModel.ACHIEVEMENTS_KEY, PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(PlayerDataModel.ACHIEVEMENTS_KEY)));
            dict.Add(PlayerDataModel.ESPORTS_KEY, PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(PlayerDataModel.ESPORTS_KEY)));
            dict.Add(PlayerDataModel.ESPORTS_RAITING_KEY, PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(PlayerDataModel.ESPORTS_RAITING_KEY)));
            dict.Add(PlayerDataModel.REDEEMS_USED, PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(PlayerDataModel.REDEEMS_USED)));

            int totalCharactersKeys = PlayerPrefs.GetInt(PlayerDataModel.CHARACTERS_KEY_LOCAL_COUNT, 1);
            for (int i = 0; i < totalCharactersKeys; i++)
            {
                string key = string.Format("{0}{1}", PlayerDataModel.CHARACTERS_KEY, i);
                dict.Add(key, PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(key)));
            }

            dataModel = PlayerDataModel.LoadFromDict(dict, null);

            // The timestamp is restored after dataModel is assigned. If this step fails, the
            // loaded model is kept but LocalAccountLoaded is skipped.
            LastUpdatedLocalData = TimeUtil.LongToTime(long.Parse(PlayerPrefsEncryptor.Decrypt(PlayerPrefs.GetString(LAST_DATA_UPDATE_TIME_KEY, "0"))));

            accountManager.LocalAccountLoaded();
        }
        catch (Exception e)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "can not parse player data from playerprefs ", e.StackTrace, e.Data);
        }
    }

    /// <summary>
    /// Encrypts each value before writing it, records the save time, then flushes PlayerPrefs to
    /// disk.
    /// </summary>
    private void SaveLocal(Dictionary<string, string> dictToSave)
    {
        foreach (var _pair in dictToSave)
        {
            PlayerPrefs.SetString(_pair.Key, PlayerPrefsEncryptor.Encrypt(_pair.Value));
        }
        SaveLastUpdateTime();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores how many keys contain CHARACTERS_KEY so that LoadAllLocalData reads exactly that
    /// many. For example, 3 chunks give 3, and keys _0 to _2 are read back. Chunk keys with higher
    /// numbers from an earlier, larger save stay in prefs but are not read.
    /// </summary>
    private void SaveCharactersDictionaryLocal(Dictionary<string, string> dictToSave)
    {
        int totalCharactersKeys = 0;

        foreach (var _pair in dictToSave)
        {
            PlayerPrefs.SetString(_pair.Key, PlayerPrefsEncryptor.Encrypt(_pair.Value));
            if (_pair.Key.Contains(PlayerDataModel.CHARACTERS_KEY))
            {
                totalCharactersKeys++;
            }
        }

        PlayerPrefs.SetInt(PlayerDataModel.CHARACTERS_KEY_LOCAL_COUNT, totalCharactersKeys);
        SaveLastUpdateTime();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Updates the in-memory time and the stored time together. The stored value is in seconds, the
    /// form LoadAllLocalData parses back.
    /// </summary>
    private void SaveLastUpdateTime()
    {
        LastUpdatedLocalData = TimeUtil.UtcNow;
        long seconds = TimeUtil.GetTimeFromDateInSeconds(LastUpdatedLocalData);
        PlayerPrefs.SetString(LAST_DATA_UPDATE_TIME_KEY, PlayerPrefsEncryptor.Encrypt(seconds.ToString()));
    }
}

[Serializable]
public class PlayerDataAccountModel
{
    /// <summary>
    /// Saved as part of the common group through PlayerDataModelCommon. Defaults to true.
    /// </summary>
    public bool IsNeedAutoLoginToSocialNetwork = true;
}
