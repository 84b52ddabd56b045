// Stand-in for PlayFab's client SDK: request and result models of the classic Client API
// (PlayFab.ClientModels), as plain classes with public fields; only the members the game uses.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class GetPlayerCombinedInfoRequestParams { public bool GetUserAccountInfo; }
    public class GetPlayerCombinedInfoResultPayload { public UserAccountInfo AccountInfo; }

    public class LoginWithCustomIDRequest
    {
        public string CustomId, TitleId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }
    public class LoginWithGoogleAccountRequest
    {
        public string ServerAuthCode, TitleId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }
    public class LoginWithFacebookRequest
    {
        public string AccessToken, TitleId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }
    public class LoginWithGameCenterRequest
    {
        public string PlayerId, TitleId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }
    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class LinkGoogleAccountRequest { public string ServerAuthCode; }
    public class LinkGoogleAccountResult { }
    public class UnlinkGoogleAccountRequest { }
    public class UnlinkGoogleAccountResult { }
    public class LinkFacebookAccountRequest { public string AccessToken; }
    public class LinkFacebookAccountResult { }
    public class UnlinkFacebookAccountRequest { }
    public class UnlinkFacebookAccountResult { }
    public class LinkGameCenterAccountRequest { public string GameCenterId; }
    public class LinkGameCenterAccountResult { }
    public class UnlinkGameCenterAccountRequest { }
    public class UnlinkGameCenterAccountResult { }

    public class GetAccountInfoRequest { }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class UserAccountInfo
    {
        public string PlayFabId;
        public UserTitleInfo TitleInfo;
        public UserGoogleInfo GoogleInfo;
        public UserFacebookInfo FacebookInfo;
        public UserGameCenterInfo GameCenterInfo;
    }
    public class UserTitleInfo { public string DisplayName; }
    public class UserGoogleInfo { public string GoogleId, GoogleEmail; }
    public class UserFacebookInfo { public string FacebookId, FullName; }
    public class UserGameCenterInfo { public string GameCenterId; }

    public class GetTitleDataRequest { public List<string> Keys; }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }

    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { }
    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UserDataRecord { public string Value; public DateTime LastUpdated; }

    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }
    public class ItemInstance { public string ItemId, ItemInstanceId, DisplayName; }
    public class UnlockContainerInstanceRequest { public string ContainerItemInstanceId, CatalogVersion; }
    public class UnlockContainerItemResult
    {
        public List<ItemInstance> GrantedItems;
        public Dictionary<string, uint> VirtualCurrency;
    }
    public class ConsumeItemRequest { public string ItemInstanceId; public int ConsumeCount; }
    public class ConsumeItemResult { }

    public class AddUserVirtualCurrencyRequest { public int Amount; public string VirtualCurrency; }
    public class SubtractUserVirtualCurrencyRequest { public int Amount; public string VirtualCurrency; }
    /// <summary>
    /// This result carries no fields in this stub, so the caller learns no new balance, unlike
    /// PlayFab's, which reports the Balance and BalanceChange of the currency.
    /// </summary>
    public class ModifyUserVirtualCurrencyResult { }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }
    /// <summary>FunctionResult's ToString() is the script's return value as JSON.</summary>
    public class ExecuteCloudScriptResult { public object FunctionResult; }

    public class GetStoreItemsRequest { public string StoreId; }
    public class GetStoreItemsResult { public List<StoreItem> Store; }
    /// <summary>CustomData's ToString() is the item's custom JSON.</summary>
    public class StoreItem { public object CustomData; }

    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName, PlayFabId; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    /// <summary>Position is 0-based.</summary>
    public class PlayerLeaderboardEntry { public string DisplayName, PlayFabId; public int Position, StatValue; }

    public class WriteClientPlayerEventRequest { public string EventName; public Dictionary<string, object> Body; }
    public class WriteEventResponse { }

    public class GetTimeRequest { }
    public class GetTimeResult { public DateTime Time; }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
}
