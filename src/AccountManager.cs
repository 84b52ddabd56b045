/// <summary>
/// Wraps PlayfabWrapper calls for social login, linking and unlinking, account and title data, user
/// data, inventory, items and virtual currency, and keeps the signed-in player's account details. A
/// successful Google, Game Center or Facebook login sets the static UserLogedIn flag. It then
/// copies the returned account info into the instance through SetupAccountInfo and asks PlayerData
/// to load and save remote data before the caller's callback runs. Most failures go through
/// ProcessError, which on ServiceUnavailable clears UserLogedIn and, when a retry delegate is
/// given, asks PlayerData to relogin and then reruns the original call. Exceptions thrown while
/// starting a request are logged and reported as a new PlayFabError.
/// </summary>
public class AccountManager
{
    /// <summary>
    /// Provider info from the last SetupAccountInfo call; null means the account has no Facebook
    /// link, which is what AccountLinkedWithFacebook reports.
    /// </summary>
    private PlayFab.ClientModels.UserFacebookInfo facebookInfo;
    /// <summary>
    /// Null when no Google link was in the last account payload.
    /// </summary>
    private PlayFab.ClientModels.UserGoogleInfo googleInfo;
    /// <summary>
    /// Null when no Game Center link was in the last account payload.
    /// </summary>
    private PlayFab.ClientModels.UserGameCenterInfo gameCenterInfo;
    /// <summary>
    /// Static, so the id is shared by every instance and readable through PlayFabId; it is set only
    /// in SetupAccountInfo.
    /// </summary>
    private static string playFabId;
    public string DisplayName;
    /// <summary>
    /// Set true by each successful login callback in this class and false by ProcessError when the
    /// service is unavailable.
    /// </summary>
    public static bool UserLogedIn;
    private static System.Action<bool> socialAuthenticateCallback;
    /// <summary>
    /// Static events, so handlers are shared by every instance; LocalAccountLoaded and
    /// RemoteAccountLoaded raise them.
    /// </summary>
    public static event Callbacks.EmptyCallback OnLoadLocalAccount;
    public static event Callbacks.EmptyCallback OnLoadRemoteAccount;
    /// <summary>
    /// Never returns null: an unset or empty id comes back as string.Empty, so callers can test it
    /// with string.IsNullOrEmpty.
    /// </summary>
    public static string PlayFabId
    {
        get
        {
            if (string.IsNullOrEmpty(AccountManager.playFabId) != true)
            {
                return AccountManager.playFabId;
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// Notifies OnLoadLocalAccount subscribers first, then starts the automatic social sign-in,
    /// which depends on the auto-login flag in the loaded local account model.
    /// </summary>
    public void LocalAccountLoaded()
    {
        if (AccountManager.OnLoadLocalAccount != null)
        {
            AccountManager.OnLoadLocalAccount();
        }
        this.AutoLoginToSocialNetwork();
    }
    /// <summary>
    /// Only raises the event; unlike LocalAccountLoaded it does not start a social sign-in.
    /// </summary>
    public void RemoteAccountLoaded()
    {
        if (AccountManager.OnLoadRemoteAccount != null)
        {
            AccountManager.OnLoadRemoteAccount();
        }
    }
    /// <summary>
    /// Copies the id, the provider info and the title display name from a login payload. A provider
    /// that isn't linked arrives here as null and makes the matching AccountLinkedWith check return
    /// false. The payload and its TitleInfo must be non-null, because PlayFabId and DisplayName are
    /// read from them directly.
    /// </summary>
    public void SetupAccountInfo(PlayFab.ClientModels.UserAccountInfo _userAccountInfo)
    {
        AccountManager.playFabId = _userAccountInfo.PlayFabId;
        PlayFab.ClientModels.UserFacebookInfo userFacebookInfo;
        if (_userAccountInfo != null)
        {
            userFacebookInfo = _userAccountInfo.FacebookInfo;
        }
        else
        {
            userFacebookInfo = null;
        }
        this.facebookInfo = userFacebookInfo;
        PlayFab.ClientModels.UserGoogleInfo userGoogleInfo;
        if (_userAccountInfo != null)
        {
            userGoogleInfo = _userAccountInfo.GoogleInfo;
        }
        else
        {
            userGoogleInfo = null;
        }
        this.googleInfo = userGoogleInfo;
        PlayFab.ClientModels.UserGameCenterInfo userGameCenterInfo;
        if (_userAccountInfo != null)
        {
            userGameCenterInfo = _userAccountInfo.GameCenterInfo;
        }
        else
        {
            userGameCenterInfo = null;
        }
        this.gameCenterInfo = userGameCenterInfo;
        this.DisplayName = _userAccountInfo.TitleInfo.DisplayName;
    }
    /// <summary>
    /// Facebook login hands the failure callback straight to the wrapper. Unlike the Google and
    /// Game Center logins, a ServiceUnavailable error therefore gets no ProcessError handling: no
    /// relogin, and UserLogedIn is not cleared here.
    /// </summary>
    public void LoginWithFacebook(string _accessToken, Callbacks.LoginResultCallbackCallback _onUserLogin, Callbacks.PlayFabErrorCallback _onUserLoginFailed)
    {
        try
        {
            PlayfabWrapper.FacebookClientLogin(_accessToken, delegate (PlayFab.ClientModels.LoginResult result)
            {
                // The flag and account info are set before remote data loads and before the caller
                // runs, so the caller already sees the new session's PlayFabId and linked
                // providers.
                AccountManager.UserLogedIn = true;
                // Reads result.InfoResultPayload.AccountInfo, so the login result must carry an
                // info payload with account info.
                this.SetupAccountInfo(result.InfoResultPayload.AccountInfo);
                PlayerData.Instance.LoadUserRemoteDataAndSave(true);
                if (_onUserLogin != null)
                {
                    _onUserLogin(result);
                }
            }, _onUserLoginFailed);
        }
        catch (System.Exception ex)
        {
            // Only exceptions thrown while starting the request land here. The caller gets a
            // freshly constructed PlayFabError that carries nothing from the exception, and
            // ProcessError is not consulted.
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserLoginFailed != null)
            {
                _onUserLoginFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Linking only reports success. It does not refresh facebookInfo, so AccountLinkedWithFacebook
    /// keeps its old answer until SetupAccountInfo runs again.
    /// </summary>
    public void LinkWithFacebook(string _accessToken, Callbacks.EmptyCallback _onUserLinkAccoun, Callbacks.PlayFabErrorCallback _onUserLinkFailed)
    {
        try
        {
            PlayfabWrapper.FacebookClientLink(_accessToken, delegate
            {
                if (_onUserLinkAccoun != null)
                {
                    _onUserLinkAccoun();
                }
            }, _onUserLinkFailed);
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserLinkFailed != null)
            {
                _onUserLinkFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Unlinking does not clear facebookInfo either; the stored link state changes only through
    /// SetupAccountInfo.
    /// </summary>
    public void UnlinkFromFacebook(Callbacks.EmptyCallback _onUserUnlinkAccoun, Callbacks.PlayFabErrorCallback _onUserUnlinkFailed)
    {
        try
        {
            PlayfabWrapper.FacebookClientUnlink(delegate
            {
                if (_onUserUnlinkAccoun != null)
                {
                    _onUserUnlinkAccoun();
                }
            }, _onUserUnlinkFailed);
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserUnlinkFailed != null)
            {
                _onUserUnlinkFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Check this before the two getters below, which dereference facebookInfo and throw
    /// NullReferenceException when no link is stored.
    /// </summary>
    public bool AccountLinkedWithFacebook()
    {
        return this.facebookInfo != null;
    }
    public string GetLinkedFacebookID()
    {
        return this.facebookInfo.FacebookId;
    }
    public string GetLinkedFacebookName()
    {
        return this.facebookInfo.FullName;
    }
    /// <summary>
    /// Check this before GetLinkedGoogleId or GetLinkedGoogleEmail, which dereference googleInfo
    /// without a null test.
    /// </summary>
    public bool AccountLinkedWithGoogle()
    {
        return this.googleInfo != null;
    }
    public string GetLinkedGoogleId()
    {
        return this.googleInfo.GoogleId;
    }
    public string GetLinkedGoogleEmail()
    {
        return this.googleInfo.GoogleEmail;
    }
    /// <summary>
    /// Failures go through ProcessError without a retry delegate. A ServiceUnavailable error
    /// therefore clears UserLogedIn and reports the error, but nothing relogs in or repeats this
    /// login.
    /// </summary>
    public void LoginWithGoogle(string _accessToken, Callbacks.LoginResultCallbackCallback _onUserLogin, Callbacks.PlayFabErrorCallback _onUserLoginFailed)
    {
        try
        {
            PlayfabWrapper.GoogleClientLogin(_accessToken, delegate (PlayFab.ClientModels.LoginResult result)
            {
                AccountManager.UserLogedIn = true;
                this.SetupAccountInfo(result.InfoResultPayload.AccountInfo);
                PlayerData.Instance.LoadUserRemoteDataAndSave(true);
                if (_onUserLogin != null)
                {
                    _onUserLogin(result);
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, _onUserLoginFailed, null);
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserLoginFailed != null)
            {
                _onUserLoginFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// As with login, failures use ProcessError with no retry. Success leaves googleInfo unchanged
    /// until the next SetupAccountInfo.
    /// </summary>
    public void LinkWithGoogle(string _accessToken, Callbacks.EmptyCallback _onUserLinkAccoun, Callbacks.PlayFabErrorCallback _onUserLinkFailed)
    {
        try
        {
            PlayfabWrapper.GoogleClientLink(_accessToken, delegate
            {
                if (_onUserLinkAccoun != null)
                {
                    _onUserLinkAccoun();
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, _onUserLinkFailed, null);
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserLinkFailed != null)
            {
                _onUserLinkFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Unlink success does not clear googleInfo, so AccountLinkedWithGoogle still returns true
    /// until account info is set up again.
    /// </summary>
    public void UnlinkFromGoogle(Callbacks.EmptyCallback _onUserUnlinkAccoun, Callbacks.PlayFabErrorCallback _onUserUnlinkFailed)
    {
        try
        {
            PlayfabWrapper.GoogleClientUnlink(delegate
            {
                if (_onUserUnlinkAccoun != null)
                {
                    _onUserUnlinkAccoun();
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, _onUserUnlinkFailed, null);
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserUnlinkFailed != null)
            {
                _onUserUnlinkFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Same flow as LoginWithGoogle, but the credential is the Game Center player id instead of an
    /// access token.
    /// </summary>
    public void LoginWithGameCenter(string _playerId, Callbacks.LoginResultCallbackCallback _onUserLogin, Callbacks.PlayFabErrorCallback _onUserLoginFailed)
    {
        try
        {
            PlayfabWrapper.GameCenterClientLogin(_playerId, delegate (PlayFab.ClientModels.LoginResult result)
            {
                AccountManager.UserLogedIn = true;
                this.SetupAccountInfo(result.InfoResultPayload.AccountInfo);
                PlayerData.Instance.LoadUserRemoteDataAndSave(true);
                if (_onUserLogin != null)
                {
                    _onUserLogin(result);
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, _onUserLoginFailed, null);
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserLoginFailed != null)
            {
                _onUserLoginFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Link and unlink for Game Center follow the Google pattern: ProcessError without retry, and
    /// gameCenterInfo is left as it was.
    /// </summary>
    public void LinkWithGameCenter(string _playerId, Callbacks.EmptyCallback _onUserLinkAccoun, Callbacks.PlayFabErrorCallback _onUserLinkFailed)
    {
        try
        {
            PlayfabWrapper.GameCenterClientLink(_playerId, delegate
            {
                if (_onUserLinkAccoun != null)
                {
                    _onUserLinkAccoun();
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, _onUserLinkFailed, null);
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserLinkFailed != null)
            {
                _onUserLinkFailed(new PlayFab.PlayFabError());
            }
        }
    }
    public void UnlinkFromGameCenter(Callbacks.EmptyCallback _onUserUnlinkAccoun, Callbacks.PlayFabErrorCallback _onUserUnlinkFailed)
    {
        try
        {
            PlayfabWrapper.GameCenterClientUnlink(delegate
            {
                if (_onUserUnlinkAccoun != null)
                {
                    _onUserUnlinkAccoun();
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, _onUserUnlinkFailed, null);
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_onUserUnlinkFailed != null)
            {
                _onUserUnlinkFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Check this before GetLinkedGameCenterId, which throws when gameCenterInfo is null.
    /// </summary>
    public bool AccountLinkedWithGameCenter()
    {
        return this.gameCenterInfo != null;
    }
    public string GetLinkedGameCenterId()
    {
        return this.gameCenterInfo.GameCenterId;
    }
    /// <summary>
    /// Static login by custom id. It sets UserLogedIn but, unlike the social logins, does not call
    /// SetupAccountInfo or load remote data. Errors reach the caller unchanged, with no
    /// ProcessError handling.
    /// </summary>
    public static void CustomClientLogin(string _cuctomId, Callbacks.LoginResultCallbackCallback onUserLogin, Callbacks.PlayFabErrorCallback onUserLoginFailed)
    {
        try
        {
            PlayfabWrapper.CustomClientLogin(_cuctomId, delegate (PlayFab.ClientModels.LoginResult _result)
            {
                AccountManager.UserLogedIn = true;
                if (onUserLogin != null)
                {
                    onUserLogin(_result);
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                if (onUserLoginFailed != null)
                {
                    onUserLoginFailed(error);
                }
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onUserLoginFailed != null)
            {
                onUserLoginFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Shows the retry pattern used by the static requests below. The error handler gives
    /// ProcessError a delegate that calls this same method with the same arguments. After a
    /// ServiceUnavailable error and a relogin, the whole request is sent again, and if that fails
    /// the same way another relogin follows.
    /// </summary>
    public static void GetAccountInfo(Callbacks.AccountInfoCallback _accountInfoCallback, Callbacks.PlayFabErrorCallback _errorCallback)
    {
        try
        {
            PlayfabWrapper.GetAccountInfo(_accountInfoCallback, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, _errorCallback, delegate
                {
                    AccountManager.GetAccountInfo(_accountInfoCallback, _errorCallback);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (_errorCallback != null)
            {
                _errorCallback(new PlayFab.PlayFabError());
            }
        }
    }
    public static void ClientGetTitleData(Callbacks.GetTitleDataResultCallbackCallback onSettingsData, Callbacks.PlayFabErrorCallback onSettingsFailed)
    {
        try
        {
            // Passes null as the key list, whereas LoadRssTheatre passes the single RSSTheater
            // key.
            PlayfabWrapper.ClientGetTitleData(null, onSettingsData, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onSettingsFailed, delegate
                {
                    AccountManager.ClientGetTitleData(onSettingsData, onSettingsFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onSettingsFailed != null)
            {
                onSettingsFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// There is no success callback, so the caller hears only of failure. A retry captures the same
    /// dictionary object, so changes made to it before the retry are sent with it.
    /// </summary>
    public static void SetUserData(System.Collections.Generic.Dictionary<string, string> _data, Callbacks.PlayFabErrorCallback onFailed)
    {
        try
        {
            PlayfabWrapper.SetUserData(_data, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailed, delegate
                {
                    AccountManager.SetUserData(_data, onFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailed != null)
            {
                onFailed(new PlayFab.PlayFabError());
            }
        }
    }
    public static void GetCurrentUserData(Callbacks.GetUserDataCallback callback, Callbacks.PlayFabErrorCallback onFailed)
    {
        try
        {
            PlayfabWrapper.GetCurrentUserData(callback, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailed, delegate
                {
                    AccountManager.GetCurrentUserData(callback, onFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailed != null)
            {
                onFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Reads the listed keys of the player identified by userPlayfabId; the keys list and callbacks
    /// are captured unchanged for a retry.
    /// </summary>
    public static void GetCustomUserData(string userPlayfabId, System.Collections.Generic.List<string> keys, Callbacks.GetUserDataCallback callback, Callbacks.PlayFabErrorCallback onFailed)
    {
        try
        {
            PlayfabWrapper.GetCustomUserData(userPlayfabId, keys, callback, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailed, delegate
                {
                    AccountManager.GetCustomUserData(userPlayfabId, keys, callback, onFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailed != null)
            {
                onFailed(new PlayFab.PlayFabError());
            }
        }
    }
    public static void GetUserInventory(Callbacks.GetUserInventoryResultCallback callback, Callbacks.PlayFabErrorCallback onFailed)
    {
        try
        {
            // SaveVirtualCurrencyToServer relies on this call for the server balance, and because
            // this call catches its own start-up exceptions, that method needs no try block of its
            // own.
            PlayfabWrapper.GetUserInventory(callback, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailed, delegate
                {
                    AccountManager.GetUserInventory(callback, onFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailed != null)
            {
                onFailed(new PlayFab.PlayFabError());
            }
        }
    }
    public static void ConsumeContainer(string conteinerItemId, string catalogVersion, Callbacks.UnlockContainerItemResultCallback callback, Callbacks.PlayFabErrorCallback onFailed)
    {
        try
        {
            // After a relogin the retry sends the same container item instance id and catalog
            // version again.
            PlayfabWrapper.ConsumeContainer(conteinerItemId, catalogVersion, callback, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailed, delegate
                {
                    AccountManager.ConsumeContainer(conteinerItemId, catalogVersion, callback, onFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailed != null)
            {
                onFailed(new PlayFab.PlayFabError());
            }
        }
    }
    public static void ConsumeItem(PlayFab.ClientModels.ItemInstance itemToConsume, Callbacks.ItemInstanceCallback callback, Callbacks.PlayFabErrorCallback onFailed)
    {
        try
        {
            PlayfabWrapper.ConsumeItem(itemToConsume, callback, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailed, delegate
                {
                    AccountManager.ConsumeItem(itemToConsume, callback, onFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailed != null)
            {
                onFailed(new PlayFab.PlayFabError());
            }
        }
    }
    public static void AddContainer(string _containerId, string _catalogId, Callbacks.StringCallback onContainerAdded, Callbacks.PlayFabErrorCallback onFailed)
    {
        try
        {
            // onContainerAdded goes to the wrapper untouched; only failures are wrapped here.
            PlayfabWrapper.AddContainer(_containerId, _catalogId, onContainerAdded, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailed, delegate
                {
                    AccountManager.AddContainer(_containerId, _catalogId, onContainerAdded, onFailed);
                });
            });
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailed != null)
            {
                onFailed(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// The currency code defaults to CO, the same code SaveVirtualCurrencyToServer reads from the
    /// inventory, and it is passed on unchanged in the retry.
    /// </summary>
    public static void AddUserVirtualCurrency(int _amount, Callbacks.UserVirtualCurrencyResultCallback onSuccessAddCurrency = null, Callbacks.PlayFabErrorCallback onFailUpdateCurrency = null, string _currencyCode = "CO")
    {
        try
        {
            PlayfabWrapper.AddUserVirtualCurrency(_amount, onSuccessAddCurrency, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailUpdateCurrency, delegate
                {
                    AccountManager.AddUserVirtualCurrency(_amount, onSuccessAddCurrency, onFailUpdateCurrency, _currencyCode);
                });
            }, _currencyCode);
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailUpdateCurrency != null)
            {
                onFailUpdateCurrency(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// _amount is the quantity to remove. SaveVirtualCurrencyToServer passes server minus client
    /// here only when the server holds more, so it never passes a negative value.
    /// </summary>
    public static void SubtractUserVirtualCurrency(int _amount, Callbacks.UserVirtualCurrencyResultCallback onSuccessSubtractCurrency = null, Callbacks.PlayFabErrorCallback onFailUpdateCurrency = null, string _currencyCode = "CO")
    {
        try
        {
            PlayfabWrapper.SubtractUserVirtualCurrency(_amount, onSuccessSubtractCurrency, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onFailUpdateCurrency, delegate
                {
                    AccountManager.SubtractUserVirtualCurrency(_amount, onSuccessSubtractCurrency, onFailUpdateCurrency, _currencyCode);
                });
            }, _currencyCode);
        }
        catch (System.Exception ex)
        {
            Logger.LogError(new object[]
            {
                ex.StackTrace
            });
            if (onFailUpdateCurrency != null)
            {
                onFailUpdateCurrency(new PlayFab.PlayFabError());
            }
        }
    }
    /// <summary>
    /// Brings the server's CO balance to the client's coin count. It reads the inventory and sends
    /// only the difference as an add or a subtract, rather than setting the value directly.
    /// </summary>
    public static void SaveVirtualCurrencyToServer(Cash currentCashOnClient, Callbacks.UserVirtualCurrencyResultCallback onUpdateSuccessed = null, Callbacks.PlayFabErrorCallback onFailUpdateCurrency = null)
    {
        AccountManager.GetUserInventory(delegate (PlayFab.ClientModels.GetUserInventoryResult _inventory)
        {
            int serverCoins;
            int coins = currentCashOnClient.Coins;
            // Nothing is sent, and neither callback runs, when the inventory has no CO entry or
            // the two balances already match.
            if (_inventory.VirtualCurrency.TryGetValue("CO", out serverCoins) && serverCoins != coins)
            {
                // For example, server 120 and client 100 subtract 120 - 100 = 20, while server 80
                // and client 100 add 100 - 80 = 20.
                if (serverCoins > coins)
                {
                    AccountManager.SubtractUserVirtualCurrency(serverCoins - coins, onUpdateSuccessed, onFailUpdateCurrency, "CO");
                }
                else
                {
                    AccountManager.AddUserVirtualCurrency(coins - serverCoins, onUpdateSuccessed, onFailUpdateCurrency, "CO");
                }
            }
        }, delegate (PlayFab.PlayFabError error)
        {
            // A ServiceUnavailable failure while reading the inventory retries the whole sync
            // after relogin, so the difference is recomputed from fresh server values.
            AccountManager.ProcessError(error, onFailUpdateCurrency, delegate
            {
                AccountManager.SaveVirtualCurrencyToServer(currentCashOnClient, onUpdateSuccessed, onFailUpdateCurrency);
            });
        });
    }
    /// <summary>
    /// Fetches only the RSSTheater title data key and checks the wrapper's login state before
    /// sending anything.
    /// </summary>
    public static void LoadRssTheatre(Callbacks.GetTitleDataResultCallbackCallback onSettingsData, Callbacks.PlayFabErrorCallback onSettingsFailed)
    {
        if (PlayfabWrapper.IsClientLoggedIn())
        {
            PlayfabWrapper.ClientGetTitleData(new System.Collections.Generic.List<string>
            {
                "RSSTheater"
            }, delegate (PlayFab.ClientModels.GetTitleDataResult result)
            {
                // A null onSettingsData is allowed; the result is then dropped.
                if (onSettingsData != null)
                {
                    onSettingsData(result);
                }
            }, delegate (PlayFab.PlayFabError error)
            {
                AccountManager.ProcessError(error, onSettingsFailed, delegate
                {
                    AccountManager.LoadRssTheatre(onSettingsData, onSettingsFailed);
                });
            });
        }
        else
        {
            // With no logged-in client, nothing is requested until the bad-connection popup calls
            // back. Its callback builds a ServiceUnavailable error so that ProcessError clears
            // UserLogedIn, runs the relogin and then calls LoadRssTheatre again.
            UnityEngine.Debug.LogError("client not login, no internet");
            MainController.ShowBadConnectionPopup(delegate
            {
                UnityEngine.Debug.LogError("try get account and run LoadRssTheatre");
                AccountManager.ProcessError(new PlayFab.PlayFabError
                {
                    Error = PlayFab.PlayFabErrorCode.ServiceUnavailable
                }, onSettingsFailed, delegate
                {
                    UnityEngine.Debug.LogError("LoadRssTheatre rss try ok");
                    AccountManager.LoadRssTheatre(onSettingsData, onSettingsFailed);
                });
            });
        }
    }
    /// <summary>
    /// Central failure handler. Only ServiceUnavailable is treated as a lost connection; every
    /// other code goes straight to failedCallback. With a retry delegate, PlayerData.Relogin
    /// receives it together with a second delegate that reports the original error and logs.
    /// Without a retry delegate, the error is reported at once.
    /// </summary>
    public static void ProcessError(PlayFab.PlayFabError error, Callbacks.PlayFabErrorCallback failedCallback, Callbacks.EmptyCallback onReloginTry = null)
    {
        // For example, ServiceUnavailable with failedCallback F and retry R calls Relogin(R, ...),
        // and F sees the error only through that second delegate; any other code goes straight to
        // F.
        if (error.Error == PlayFab.PlayFabErrorCode.ServiceUnavailable)
        {
            AccountManager.UserLogedIn = false;
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, new object[]
            {
                "ProcessError No internet connection"
            });
            if (onReloginTry != null)
            {
                PlayerData.Instance.Relogin(onReloginTry, delegate
                {
                    if (failedCallback != null)
                    {
                        failedCallback(error);
                    }
                    Logger.Log(LogMode.Error, LoggerLogType.Playfab, new object[]
                    {
                        "Relogin failedCallback No internet connection"
                    });
                });
            }
            else if (failedCallback != null)
            {
                failedCallback(error);
            }
        }
        else if (failedCallback != null)
        {
            failedCallback(error);
        }
    }
    /// <summary>
    /// Runs only when the saved account model asks for auto-login. The Google connect manager is
    /// activated first, and authentication starts only if Play Games is not already signed in, so
    /// an existing session is not asked again.
    /// </summary>
    private void AutoLoginToSocialNetwork()
    {
        if (PlayerData.Instance.DataModel.PlayerDataModelCommon.PlayerDataAccountModel.IsNeedAutoLoginToSocialNetwork)
        {
            GoogleConnectManager.Activate();
            if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                this.LoginToSocialNetwork();
            }
        }
    }
    private void LoginToSocialNetwork()
    {
        // The authentication result becomes the new auto-login flag and is saved locally. A failed
        // sign-in therefore turns off automatic login on later loads until something sets the flag
        // again.
        UnityEngine.Social.localUser.Authenticate(delegate (bool success)
        {
            PlayerData.Instance.DataModel.PlayerDataModelCommon.PlayerDataAccountModel.IsNeedAutoLoginToSocialNetwork = success;
            PlayerData.Instance.SaveLocal();
        });
    }
}
