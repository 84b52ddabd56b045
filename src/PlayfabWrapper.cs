/*
 * Wraps PlayFab client calls for the game: logins and account links for custom ID, Facebook,
 * Google and Game Center, plus account info, title and player data, inventory, containers and
 * items, cloud scripts, virtual currency, store, statistics, leaderboards, events, server time and
 * display name. Each method builds a request, hands it to PlayFabClientAPI and, when the SDK
 * answers asynchronously, forwards the result or PlayFabError to the caller's callbacks through
 * null-conditional invokes, so any callback may be null. If issuing a request throws, the stack
 * trace is logged and the failure callback receives the shared NoInternetError; GetTime retries
 * first instead. The class keeps no state besides constants, but calls other than login and
 * CheckConnection act on whichever player the SDK is logged in as, so a login must finish first.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using System;
using Firebase.Analytics;
using System.Linq;

public class PlayfabWrapper
{
	/// <summary>
	/// One shared instance is handed to failure callbacks whenever issuing a request throws, so
	/// callers can tell that path apart by its ServiceUnavailable code or by comparing references.
	/// </summary>
	public static readonly PlayFabError NoInternetError = new PlayFabError { Error = PlayFabErrorCode.ServiceUnavailable };

	/// <summary>
	/// Event names; when passed to PostCustomEvent, each string is sent unchanged to PlayFab, Unity
	/// Analytics and Firebase.
	/// </summary>
	public const string GAME_SESSION_START = "game_session_start";
	public const string GAME_SESSION_END = "game_session_end";
	public const string GAME_SESSION_END_COLLECTED = "game_session_end_collected";
	public const string GAME_SESSION_END_REWARDS = "game_session_end_rewards";
	public const string GAME_SESSION_END_CASUALTIES = "game_session_end_casualties";
	public const string CHARACTER_UPDRADED = "character_upgraded";
	public const string ESPORT_START = "eSport_start";
	public const string ESPORT_END = "eSport_end";
	public const string BOSS_FIGHT = "boss_fought";
	public const string DEATH_TIMER_REDUCED = "death_timer_reduced";
	public const string PURCHASE_MADE = "purchase_made";
	public const string DUPLICATES_SOLD = "duplicates_sold";
	public const string CODE_ENTERED = "code_entered";
	public const string SOCIAL_LINKED = "social_linked";
	public const string PARCEL_OPENED = "parcel_opened";
	public const string CHARACTER_ACQUIRED = "character_acquired";

	/// <summary>
	/// Only GetTime uses this: with a starting tryCount of 0, throws at counts 1 and 2 retry and
	/// the third throw reaches 3, so at most three attempts are made.
	/// </summary>
	private const int TRY_SEND_REQUEST = 3;

	public static bool IsClientLoggedIn()
	{
		// Asks the SDK directly whether it holds a login; no request is sent.
		return PlayFabClientAPI.IsClientLoggedIn();
	}

	public static void CustomClientLogin(string _cuctomId, Callbacks.LoginResultCallbackCallback onUserLogin, Callbacks.PlayFabErrorCallback onUserLoginFailed)
	{
		try
		{
			// CreateAccount is true here, unlike the other login methods, so an unseen custom ID
			// creates a new player instead of failing; GetUserAccountInfo asks for the account
			// info to come back in the login result.
			LoginWithCustomIDRequest logWithIdRequest = new LoginWithCustomIDRequest { CustomId = _cuctomId, CreateAccount = true, TitleId = PlayFabSettings.TitleId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams() { GetUserAccountInfo = true } };
			PlayFabClientAPI.LoginWithCustomID(logWithIdRequest, (result) =>
			{
				onUserLogin?.Invoke(result);
			}, (error) =>
			{
				// The error is logged to the Unity console before being forwarded; the Facebook,
				// Google and Game Center logins forward without logging.
				Debug.LogError(error);
				onUserLoginFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserLoginFailed?.Invoke(NoInternetError);
		}
	}

	public static void FacebookClientLogin(string _accessToken, Callbacks.LoginResultCallbackCallback onUserLogin, Callbacks.PlayFabErrorCallback onUserLoginFailed)
	{
		try
		{
			// CreateAccount is false, so a token whose Facebook identity is not yet linked to a
			// player fails instead of making a new account; linking happens through
			// FacebookClientLink while logged in another way.
			LoginWithFacebookRequest logWithFacebookRequest = new LoginWithFacebookRequest { AccessToken = _accessToken, CreateAccount = false, TitleId = PlayFabSettings.TitleId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams() { GetUserAccountInfo = true } };
			PlayFabClientAPI.LoginWithFacebook(logWithFacebookRequest, (result) =>
			{
				onUserLogin?.Invoke(result);
			}, (error) =>
			{
				onUserLoginFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserLoginFailed?.Invoke(NoInternetError);
		}
	}

	public static void FacebookClientLink(string _accessToken, Callbacks.EmptyCallback _onUserLinkAccoun, Callbacks.PlayFabErrorCallback onUserLinkFailed)
	{
		try
		{
			// Links to the currently logged-in player; the SDK result is dropped and success is
			// signalled with no arguments.
			LinkFacebookAccountRequest linkFacebookRequest = new LinkFacebookAccountRequest { AccessToken = _accessToken };
			PlayFabClientAPI.LinkFacebookAccount(linkFacebookRequest, (result) =>
			{
				_onUserLinkAccoun?.Invoke();
			}, (error) =>
			{
				onUserLinkFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserLinkFailed?.Invoke(NoInternetError);
		}
	}

	public static void FacebookClientUnlink(Callbacks.EmptyCallback _onUserUnlinkAccoun, Callbacks.PlayFabErrorCallback onUserUnlinkFailed)
	{
		try
		{
			// The request carries no fields because the unlink targets the logged-in player.
			UnlinkFacebookAccountRequest unlinkFacebookRequest = new UnlinkFacebookAccountRequest { };
			PlayFabClientAPI.UnlinkFacebookAccount(unlinkFacebookRequest, (result) =>
			{
				_onUserUnlinkAccoun?.Invoke();
			}, (error) =>
			{
				onUserUnlinkFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserUnlinkFailed?.Invoke(NoInternetError);
		}
	}

	public static void GoogleClientLogin(string _authToken, Callbacks.LoginResultCallbackCallback onUserLogin, Callbacks.PlayFabErrorCallback onUserLoginFailed)
	{
		try
		{
			// The token goes into ServerAuthCode, so callers must pass a Google server auth code.
			LoginWithGoogleAccountRequest logWithGoogleRequest = new LoginWithGoogleAccountRequest { ServerAuthCode = _authToken, CreateAccount = false, TitleId = PlayFabSettings.TitleId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams() { GetUserAccountInfo = true } };
			PlayFabClientAPI.LoginWithGoogleAccount(logWithGoogleRequest, (result) =>
			{
				onUserLogin?.Invoke(result);
			}, (error) =>
			{
				onUserLoginFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserLoginFailed?.Invoke(NoInternetError);
		}
	}

	public static void GoogleClientLink(string _authToken, Callbacks.EmptyCallback _onUserLinkAccoun, Callbacks.PlayFabErrorCallback onUserLinkFailed)
	{
		try
		{
			// As with GoogleClientLogin, the token is sent as a server auth code and attached to
			// the logged-in player.
			LinkGoogleAccountRequest linkGoogleRequest = new LinkGoogleAccountRequest { ServerAuthCode = _authToken };
			PlayFabClientAPI.LinkGoogleAccount(linkGoogleRequest, (result) =>
			{
				_onUserLinkAccoun?.Invoke();
			}, (error) =>
			{
				onUserLinkFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserLinkFailed?.Invoke(NoInternetError);
		}
	}

	public static void GoogleClientUnlink(Callbacks.EmptyCallback _onUserUnlinkAccoun, Callbacks.PlayFabErrorCallback onUserUnlinkFailed)
	{
		try
		{
			UnlinkGoogleAccountRequest unlinkGoogleRequest = new UnlinkGoogleAccountRequest { };
			PlayFabClientAPI.UnlinkGoogleAccount(unlinkGoogleRequest, (result) =>
			{
				_onUserUnlinkAccoun?.Invoke();
			}, (error) =>
			{
				onUserUnlinkFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserUnlinkFailed?.Invoke(NoInternetError);
		}
	}

	public static void GameCenterClientLogin(string _playerId, Callbacks.LoginResultCallbackCallback onUserLogin, Callbacks.PlayFabErrorCallback onUserLoginFailed)
	{
		try
		{
			// Like the other social logins, an unlinked Game Center player fails here rather than
			// creating an account.
			LoginWithGameCenterRequest logWithGCRequest = new LoginWithGameCenterRequest { PlayerId = _playerId, CreateAccount = false, TitleId = PlayFabSettings.TitleId, InfoRequestParameters = new GetPlayerCombinedInfoRequestParams() { GetUserAccountInfo = true } };
			PlayFabClientAPI.LoginWithGameCenter(logWithGCRequest, (result) =>
			{
				onUserLogin?.Invoke(result);
			}, (error) =>
			{
				onUserLoginFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserLoginFailed?.Invoke(NoInternetError);
		}
	}

	public static void GameCenterClientLink(string _playerId, Callbacks.EmptyCallback _onUserLinkAccoun, Callbacks.PlayFabErrorCallback onUserLinkFailed)
	{
		try
		{
			// The same player id the login takes is sent in the GameCenterId field.
			LinkGameCenterAccountRequest linkGCRequest = new LinkGameCenterAccountRequest { GameCenterId = _playerId };
			PlayFabClientAPI.LinkGameCenterAccount(linkGCRequest, (result) =>
			{
				_onUserLinkAccoun?.Invoke();
			}, (error) =>
			{
				onUserLinkFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserLinkFailed?.Invoke(NoInternetError);
		}
	}

	public static void GameCenterClientUnlink(Callbacks.EmptyCallback _onUserUnlinkAccoun, Callbacks.PlayFabErrorCallback onUserUnlinkFailed)
	{
		try
		{
			UnlinkGameCenterAccountRequest unlinkGCRequest = new UnlinkGameCenterAccountRequest { };
			PlayFabClientAPI.UnlinkGameCenterAccount(unlinkGCRequest, (result) =>
			{
				_onUserUnlinkAccoun?.Invoke();
			}, (error) =>
			{
				onUserUnlinkFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onUserUnlinkFailed?.Invoke(NoInternetError);
		}
	}

	public static void GetAccountInfo(Callbacks.AccountInfoCallback _accountInfoCallback, Callbacks.PlayFabErrorCallback _errorCallback)
	{
		try
		{
			// An empty request returns the logged-in player's own account info.
			GetAccountInfoRequest accountInfo = new GetAccountInfoRequest { };
			PlayFabClientAPI.GetAccountInfo(accountInfo, (result) =>
			{
				_accountInfoCallback?.Invoke(result);
			}, (_error) =>
			{
				_errorCallback?.Invoke(_error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			_errorCallback?.Invoke(NoInternetError);
		}
	}

	public static void ClientGetTitleData(List<string> keys, Callbacks.GetTitleDataResultCallbackCallback onSettingsData, Callbacks.PlayFabErrorCallback onSettingsFailed)
	{
		try
		{
			// Only the listed keys are fetched; with Keys left null the service returns all title
			// data.
			GetTitleDataRequest getTitleDataRequest = new GetTitleDataRequest { Keys = keys };
			PlayFabClientAPI.GetTitleData(getTitleDataRequest, (result) =>
			{
				onSettingsData?.Invoke(result);
			}, (error) =>
			{
				onSettingsFailed?.Invoke(error);
				// The caller's callback runs before the log line, so an exception thrown in that
				// callback skips the log.
				Logger.Log(LogMode.Error, LoggerLogType.Playfab, "Got error getting titleData: ", error.ErrorMessage);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onSettingsFailed?.Invoke(NoInternetError);
		}
	}

	public static void SetUserData(Dictionary<string, string> _data, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			UpdateUserDataRequest updateUserDataRequest = new UpdateUserDataRequest { Data = _data };
			// Success is ignored, so callers learn only of failures and never when the write
			// finished.
			PlayFabClientAPI.UpdateUserData(updateUserDataRequest, (result) =>
			{
				return;
			}, (error) =>
			{
				onFailed?.Invoke(error);
				// ErrorDetails is logged here, while the other data methods log ErrorMessage.
				Logger.Log(LogMode.Error, LoggerLogType.Playfab, "Got error setting titleData: ", error.ErrorDetails);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void GetCurrentUserData(Callbacks.GetUserDataCallback callback, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// No PlayFabId and no Keys are set, so every key of the logged-in player's data comes
			// back.
			GetUserDataRequest getUserDataRequest = new GetUserDataRequest();
			PlayFabClientAPI.GetUserData(getUserDataRequest, (result) =>
			{
				// Only the Data dictionary reaches the caller; the rest of the result, such as
				// DataVersion, is dropped.
				callback?.Invoke(result.Data);
			}, (error) =>
			{
				onFailed?.Invoke(error);
				Logger.Log(LogMode.Error, LoggerLogType.Playfab, "Got error GetCurrentUserData: ", error.ErrorMessage);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void GetCustomUserData(string userPlayfabId, List<string> keys, Callbacks.GetUserDataCallback callback, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// Reads another player's data, limited to the listed keys, by that player's PlayFab
			// id.
			GetUserDataRequest getUserDataRequest = new GetUserDataRequest { PlayFabId = userPlayfabId, Keys = keys };
			PlayFabClientAPI.GetUserData(getUserDataRequest, (result) =>
			{
				callback?.Invoke(result.Data);
			}, (error) =>
			{
				onFailed?.Invoke(error);
				Logger.Log(LogMode.Error, LoggerLogType.Playfab, "Got error GetCustomUserData: ", error.ErrorMessage);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void GetUserInventory(Callbacks.GetUserInventoryResultCallback callback, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// The whole result, items and currency balances, is passed through unchanged.
			PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), (result) =>
			{
				callback?.Invoke(result);
			}, (error) =>
			{
				Debug.LogError(error);
				onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void ConsumeContainer(string conteinerItemId, string catalogVersion, Callbacks.UnlockContainerItemResultCallback callback, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// Opens one container instance owned by the player; the result passed on holds what
			// the unlock granted.
			UnlockContainerInstanceRequest unlockContainerInstanceRequest = new UnlockContainerInstanceRequest { ContainerItemInstanceId = conteinerItemId, CatalogVersion = catalogVersion };
			PlayFabClientAPI.UnlockContainerInstance(unlockContainerInstanceRequest, (result) =>
			{
				callback?.Invoke(result);
			}, (error) =>
			{
				Debug.LogError(error);
				onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void ConsumeItem(ItemInstance itemToConsume, Callbacks.ItemInstanceCallback callback, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// One use is consumed per call; a null itemToConsume throws inside the try and is
			// reported as NoInternetError.
			ConsumeItemRequest consumeItemRequest = new ConsumeItemRequest { ItemInstanceId = itemToConsume.ItemInstanceId, ConsumeCount = 1 };
			PlayFabClientAPI.ConsumeItem(consumeItemRequest, (result) =>
			{
				// The caller gets back the same ItemInstance it passed in, not data from the
				// server, so its counts still show the pre-consume values.
				callback?.Invoke(itemToConsume);
			}, (error) =>
			{
				Debug.LogError(error);
				onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void UseRedeem(string _redeemCode, Callbacks.UseRedeemCodeResponceCallback onContainerAdded, Callbacks.EmptyCallback onNoSuchRedeem, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// Runs the cloud function with the code in an anonymous object that the SDK serializes
			// as the function's parameter, and asks for a PlayStream event.
			ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest()
			{
				FunctionName = "useRedeemCode",
				FunctionParameter = new
				{
					redeemCode = _redeemCode
				},
				GeneratePlayStreamEvent = true
			};
			PlayFabClientAPI.ExecuteCloudScript(request, (result) =>
			{
				// The log runs before parsing, so it appears even when the reply turns out to be
				// unusable.
				Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "_redeemCode used ", _redeemCode);
				// Parsing gets its own try because this runs in the async callback, outside the
				// outer catch; a null FunctionResult or bad JSON lands in the catch below and is
				// reported as a bad reply.
				try
				{
					// FunctionResult is turned back into a JSON string and read with JsonUtility,
					// which fills only the public or serialized fields of UseRedeemCodeResponce.
					UseRedeemCodeResponce responce = JsonUtility.FromJson<UseRedeemCodeResponce>(result.FunctionResult.ToString());
					// The reply's type picks the callback: "added" passes the parsed reply on,
					// "noSuchRedeem" fires the no-argument callback, and any other value, null
					// included, goes to onFailed.
					switch (responce.type)
					{
						case "added":
							onContainerAdded?.Invoke(responce);
							break;
						case "noSuchRedeem":
							onNoSuchRedeem?.Invoke();
							break;
						default:
							// This made-up error sets only ErrorMessage, so its Error code keeps
							// the enum's default rather than a real PlayFab code.
							onFailed?.Invoke(new PlayFabError { ErrorMessage = "redeemCode bad responce" });
							break;
					}
				}
				catch (Exception e)
				{
					Logger.Log(LogMode.Error, LoggerLogType.Playfab, "redeemCode bad responce", e.StackTrace);
					onFailed?.Invoke(new PlayFabError { ErrorMessage = "redeemCode bad responce" });
				}
			},
			(error) =>
			{
				Debug.LogError(error);
				onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void AddContainer(string _containerId, string _catalogId, Callbacks.StringCallback onContainerAdded, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// Calls the addContainer cloud function with the container and catalog ids and asks
			// for a PlayStream event.
			PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
			{
				FunctionName = "addContainer",
				FunctionParameter = new
				{
					containerId = _containerId,
					catalogId = _catalogId
				},
				GeneratePlayStreamEvent = true
			},
			(result) =>
			{
				Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "container ", _containerId, " added");
				// FunctionResult is not read, so success means only that the call came back; the
				// caller gets back its own container id.
				onContainerAdded?.Invoke(_containerId);
			},
			(error) =>
			{
				Debug.LogError(error);
				onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailed?.Invoke(NoInternetError);
		}
	}

	public static void AddUserVirtualCurrency(int _amount, Callbacks.UserVirtualCurrencyResultCallback onSuccessAddCurrency = null, Callbacks.PlayFabErrorCallback onFailUpdateCurrency = null, string _currencyCode = "CO")
	{
		try
		{
			// The currency code defaults to "CO" when left out; the amount is sent as given with
			// no check of sign or size.
			AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest { Amount = _amount, VirtualCurrency = _currencyCode };
			PlayFabClientAPI.AddUserVirtualCurrency(request, (result) =>
			{
				onSuccessAddCurrency?.Invoke(result);
			}, (error) =>
			{
				onFailUpdateCurrency?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailUpdateCurrency?.Invoke(NoInternetError);
		}
	}

	public static void SubtractUserVirtualCurrency(int _amount, Callbacks.UserVirtualCurrencyResultCallback onSuccessSubtractCurrency = null, Callbacks.PlayFabErrorCallback onFailUpdateCurrency = null, string _currencyCode = "CO")
	{
		try
		{
			// Uses the same default currency code as AddUserVirtualCurrency; the amount is sent as
			// given.
			SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest { Amount = _amount, VirtualCurrency = _currencyCode };
			PlayFabClientAPI.SubtractUserVirtualCurrency(request, (result) =>
			{
				onSuccessSubtractCurrency?.Invoke(result);
			}, (error) =>
			{
				onFailUpdateCurrency?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			onFailUpdateCurrency?.Invoke(NoInternetError);
		}
	}

	public static void GetStore(string storeId, Callbacks.GetStoreItemsResultCallback resultCallback, Callbacks.PlayFabErrorCallback errorCallback)
	{
		try
		{
			// Fetches the items and prices of the store with this id; the whole result is passed
			// through.
			GetStoreItemsRequest request = new GetStoreItemsRequest { StoreId = storeId };
			PlayFabClientAPI.GetStoreItems(request, (result) =>
			{
				resultCallback?.Invoke(result);
			}, (error) =>
			{
				errorCallback?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			errorCallback?.Invoke(NoInternetError);
		}
	}

	public static void PostLeaderboardData(List<StatisticUpdate> statistics, Callbacks.UpdatePlayerStatisticsCallback resultCallback, Callbacks.PlayFabErrorCallback errorCallback)
	{
		try
		{
			// Sends all given statistic updates in one request, which either succeeds or fails as
			// a whole.
			UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest { Statistics = statistics };
			PlayFabClientAPI.UpdatePlayerStatistics(request, (result) =>
			{
				resultCallback?.Invoke(result);
			}, (error) =>
			{
				errorCallback?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			errorCallback?.Invoke(NoInternetError);
		}
	}

	public static void PostCustomEvent(string _eventName, Dictionary<string, object> _body, Action<WriteEventResponse> resultCallback = null, Action<PlayFabError> errorCallback = null)
	{
		try
		{
			// The caller's callbacks go straight to the SDK, so when they are left null the
			// PlayFab result or error is simply dropped.
			PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest { EventName = _eventName, Body = _body }, resultCallback, errorCallback);
			// The same name and body then go to Unity Analytics and Firebase, without waiting for
			// the PlayFab reply.
			UnityEngine.Analytics.Analytics.CustomEvent(_eventName, _body);
			// Each key and value of the body becomes one Firebase Parameter through
			// FirebaseTools.ParameterFromPair.
			Parameter[] param = _body.Select(FirebaseTools.ParameterFromPair).ToArray();
			FirebaseAnalytics.LogEvent(_eventName, param);
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			// The catch cannot tell network failures from a throw in the analytics steps; those
			// run after the PlayFab request was issued, so that request may still succeed.
			errorCallback?.Invoke(NoInternetError);
		}
	}

	public static void GetLeaderboardRequest(string _statisticName, Callbacks.GetLeaderboardResultCallback _onSuccess, Callbacks.PlayFabErrorCallback _onFailed)
	{
		try
		{
			// Reads from rank 0 up to PublicVariables.LEADERBOARD_ELEMENTS entries of the named
			// statistic.
			GetLeaderboardRequest getLeaderboardRequest = new GetLeaderboardRequest { MaxResultsCount = PublicVariables.LEADERBOARD_ELEMENTS, StatisticName = _statisticName, StartPosition = 0 };
			PlayFabClientAPI.GetLeaderboard(getLeaderboardRequest, (result) =>
			{
				_onSuccess?.Invoke(result);
			}, (error) =>
			{
				_onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			_onFailed?.Invoke(NoInternetError);
		}
	}

	public static void GetLeaderboardAroundPlayer(string _statisticName, string _playfabID, Callbacks.GetLeaderboardAroundPlayerResultCallback _onSuccess, Callbacks.PlayFabErrorCallback _onFailed)
	{
		try
		{
			// With MaxResultsCount 1 the result holds just the given player's own entry, giving
			// that player's rank and value.
			GetLeaderboardAroundPlayerRequest getLeaderboardRequest = new GetLeaderboardAroundPlayerRequest { MaxResultsCount = 1, StatisticName = _statisticName, PlayFabId = _playfabID };
			PlayFabClientAPI.GetLeaderboardAroundPlayer(getLeaderboardRequest, (result) =>
			{
				_onSuccess?.Invoke(result);
			}, (error) =>
			{
				_onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			_onFailed?.Invoke(NoInternetError);
		}
	}

	public static void GetTime(int tryCount, Callbacks.GetTimeResultCallback _onSuccess, Callbacks.PlayFabErrorCallback onFailed)
	{
		try
		{
			// An error from the server goes straight to onFailed; only a throw while issuing the
			// request leads to a retry.
			PlayFabClientAPI.GetTime(new GetTimeRequest(), (result) =>
			{
				_onSuccess?.Invoke(result);
			}, (error) =>
			{
				onFailed?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			// The count is raised before the check; starting at 0, the retry runs at counts 1 and
			// 2, and count 3 gives up with NoInternetError.
			tryCount++;
			if (tryCount < TRY_SEND_REQUEST)
				GetTime(tryCount, _onSuccess, onFailed);
			else
				onFailed?.Invoke(NoInternetError);
		}
	}

	public static void CheckConnection(Action _connectedCallback, Callbacks.PlayFabErrorCallback _errorCallback)
	{
		try
		{
			// Server time is used only as a round trip: the time is thrown away and success just
			// fires the connected callback.
			PlayFabClientAPI.GetTime(new GetTimeRequest(), (result) =>
			{
				_connectedCallback?.Invoke();
			}, (_error) =>
			{
				_errorCallback?.Invoke(_error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			_errorCallback?.Invoke(NoInternetError);
		}
	}

	public static void SetPlayerName(string newName, Callbacks.SetPlayerNameUpdateUserTitleDisplayNameResult _nameSetCallback, Callbacks.PlayFabErrorCallback _errorCallback)
	{
		try
		{
			// Sets the display name for this title; a name the service rejects comes back through
			// the error callback.
			UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest
			{
				DisplayName = newName
			};
			PlayFabClientAPI.UpdateUserTitleDisplayName(request, (result) => { _nameSetCallback?.Invoke(result); }, (error) =>
			{
				_errorCallback?.Invoke(error);
			});
		}
		catch (Exception e)
		{
			Debug.LogError(e.StackTrace);
			_errorCallback?.Invoke(NoInternetError);
		}
	}
}
