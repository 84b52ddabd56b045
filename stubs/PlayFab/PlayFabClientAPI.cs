// Stand-in for PlayFab's client SDK: PlayFabClientAPI, the classic Client API calls the game makes.
// Each request is worked at once by the in-process server (PlayFabServer.cs, which documents the
// state file and data files) and answered on a later frame through UnityEngine.EngineLoop. A call
// that needs a session throws when no player is logged in, as the real client does.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;
using S = PlayFab.PlayFabServer;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return S.LoggedIn;
        }

        private static void Call<T>(Func<S.State, S.Player, T> _work, Action<T> _onResult, Action<PlayFabError> _onError, bool _login = false)
        {
            if (!_login && !S.LoggedIn)
                throw new InvalidOperationException("Must be logged in to call this method");
            T result = default(T);
            PlayFabError error = null;
            try
            {
                result = S.Handle(_work, _login);
            }
            catch (S.Failure f)
            {
                error = new PlayFabError { Error = f.Code, ErrorMessage = f.Message };
            }
            EngineLoop.NextFrame(() =>
            {
                if (error != null)
                    _onError?.Invoke(error);
                else
                    _onResult?.Invoke(result);
            });
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => S.Login(s, "Custom", request.CustomId, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback, true);
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // The server auth code is not exchanged with Google here, unlike PlayFab, which
            // resolves it through Google. GoogleId just drops the "auth-" prefix, so "auth-123"
            // logs in the account linked to Google id "123".
            Call((s, p) => S.Login(s, "Google", S.GoogleId(request.ServerAuthCode), request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback, true);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // The access token itself is stored and matched as the Facebook id. PlayFab instead
            // checks the token with Facebook and links the Facebook user it belongs to.
            Call((s, p) => S.Login(s, "Facebook", request.AccessToken, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback, true);
        }

        public static void LoginWithGameCenter(LoginWithGameCenterRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => S.Login(s, "GameCenter", request.PlayerId, request.CreateAccount, request.InfoRequestParameters), resultCallback, errorCallback, true);
        }

        public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => { S.Link(s, p, "Google", S.GoogleId(request.ServerAuthCode)); return new LinkGoogleAccountResult(); }, resultCallback, errorCallback);
        }

        public static void UnlinkGoogleAccount(UnlinkGoogleAccountRequest request, Action<UnlinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => { S.Unlink(p, "Google"); return new UnlinkGoogleAccountResult(); }, resultCallback, errorCallback);
        }

        /// <summary>The access token stands for the Facebook user id.</summary>
        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => { S.Link(s, p, "Facebook", request.AccessToken); return new LinkFacebookAccountResult(); }, resultCallback, errorCallback);
        }

        public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => { S.Unlink(p, "Facebook"); return new UnlinkFacebookAccountResult(); }, resultCallback, errorCallback);
        }

        public static void LinkGameCenterAccount(LinkGameCenterAccountRequest request, Action<LinkGameCenterAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => { S.Link(s, p, "GameCenter", request.GameCenterId); return new LinkGameCenterAccountResult(); }, resultCallback, errorCallback);
        }

        public static void UnlinkGameCenterAccount(UnlinkGameCenterAccountRequest request, Action<UnlinkGameCenterAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => { S.Unlink(p, "GameCenter"); return new UnlinkGameCenterAccountResult(); }, resultCallback, errorCallback);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => new GetAccountInfoResult { AccountInfo = S.Info(p) }, resultCallback, errorCallback);
        }

        /// <summary>Null Keys means every key.</summary>
        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => new GetTitleDataResult
            {
                Data = S.ReadData<Dictionary<string, string>>("TitleData.json")
                    .Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value)
            }, resultCallback, errorCallback);
        }

        /// <summary>A null value deletes the key.</summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                foreach (KeyValuePair<string, string> pair in request.Data ?? new Dictionary<string, string>())
                {
                    if (pair.Value == null)
                        p.Data.Remove(pair.Key);
                    else
                        p.Data[pair.Key] = new UserDataRecord { Value = pair.Value, LastUpdated = DateTime.UtcNow };
                }
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        /// <summary>Of the logged-in player, or of PlayFabId; null Keys means every key.</summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                S.Player owner = request.PlayFabId == null ? p : s.Players.ContainsKey(request.PlayFabId) ? s.Players[request.PlayFabId] : null;
                if (owner == null)
                    throw new S.Failure(PlayFabErrorCode.AccountNotFound, "Player " + request.PlayFabId + " not found");
                return new GetUserDataResult
                {
                    Data = owner.Data.Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value)
                };
            }, resultCallback, errorCallback);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => new GetUserInventoryResult
            {
                Inventory = p.Inventory,
                VirtualCurrency = S.Currencies.ToDictionary(c => c, c => p.VirtualCurrency.ContainsKey(c) ? p.VirtualCurrency[c] : 0)
            }, resultCallback, errorCallback);
        }

        /// <summary>Removes the container, grants one item per slot and its currencies.</summary>
        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => S.Unlock(p, request.ContainerItemInstanceId, request.CatalogVersion), resultCallback, errorCallback);
        }

        /// <summary>Each instance is a single use, so consuming removes it.</summary>
        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                if (request.ConsumeCount < 1 || p.Inventory.RemoveAll(i => i.ItemInstanceId == request.ItemInstanceId) == 0)
                    throw new S.Failure(PlayFabErrorCode.ItemNotFound, "No item instance " + request.ItemInstanceId + " to consume");
                return new ConsumeItemResult();
            }, resultCallback, errorCallback);
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Any logged-in client may add currency here. PlayFab accepts this client call only
            // when the title setting that allows clients to add virtual currency is on.
            Call((s, p) => Modify(p, request.VirtualCurrency, request.Amount, 1), resultCallback, errorCallback);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // The balance may not fall below zero in this stub: Credit fails with
            // InsufficientFunds. PlayFab's subtract call can leave a negative balance.
            Call((s, p) => Modify(p, request.VirtualCurrency, request.Amount, -1), resultCallback, errorCallback);
        }

        private static ModifyUserVirtualCurrencyResult Modify(S.Player _player, string _currency, int _amount, int _sign)
        {
            if (_amount < 0)
                throw new S.Failure(PlayFabErrorCode.InvalidParams, "Amount must not be negative");
            S.Credit(_player, _currency, _amount * _sign);
            return new ModifyUserVirtualCurrencyResult();
        }

        /// <summary>Title functions: useRedeemCode({redeemCode}) and addContainer({containerId, catalogId}).</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => new ExecuteCloudScriptResult
            {
                FunctionResult = S.CloudScript(s, p, request.FunctionName, JObject.FromObject(request.FunctionParameter ?? new object()))
            }, resultCallback, errorCallback);
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                Dictionary<string, List<JToken>> stores = S.ReadData<Dictionary<string, List<JToken>>>("Store.json");
                if (request.StoreId == null || !stores.ContainsKey(request.StoreId))
                    throw new S.Failure(PlayFabErrorCode.StoreNotFound, "No store " + request.StoreId);
                return new GetStoreItemsResult { Store = stores[request.StoreId].Select(d => new StoreItem { CustomData = d }).ToList() };
            }, resultCallback, errorCallback);
        }

        /// <summary>The last value posted is kept.</summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                // Every statistic is written without the title setting PlayFab needs before
                // clients may post player statistics.
                foreach (StatisticUpdate update in request.Statistics ?? new List<StatisticUpdate>())
                    p.Statistics[update.StatisticName] = update.Value;
                return new UpdatePlayerStatisticsResult();
            }, resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // MaxResultsCount has no upper bound in this stub, while PlayFab allows at most 100
            // entries per request.
            Call((s, p) => new GetLeaderboardResult
            {
                Leaderboard = S.Board(s, request.StatisticName).Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList()
            }, resultCallback, errorCallback);
        }

        /// <summary>A player without the statistic is placed last with 0.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                S.Player player = request.PlayFabId == null ? p : s.Players.ContainsKey(request.PlayFabId) ? s.Players[request.PlayFabId] : null;
                if (player == null)
                    throw new S.Failure(PlayFabErrorCode.AccountNotFound, "Player " + request.PlayFabId + " not found");
                List<PlayerLeaderboardEntry> board = S.Board(s, request.StatisticName);
                int index = board.FindIndex(e => e.PlayFabId == player.PlayFabId);
                if (index < 0)
                {
                    index = board.Count;
                    board.Add(new PlayerLeaderboardEntry { PlayFabId = player.PlayFabId, DisplayName = player.DisplayName, Position = index });
                }
                int count = request.MaxResultsCount ?? 10;
                int start = Math.Max(0, Math.Min(index - (count - 1) / 2, board.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
            }, resultCallback, errorCallback);
        }

        /// <summary>The event is kept in the state file.</summary>
        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                s.Events.Add(new S.PlayerEvent { PlayFabId = p.PlayFabId, EventName = request.EventName, Timestamp = DateTime.UtcNow, Body = request.Body });
                return new WriteEventResponse();
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call((s, p) =>
            {
                S.SetDisplayName(s, p, request.DisplayName);
                return new UpdateUserTitleDisplayNameResult { DisplayName = p.DisplayName };
            }, resultCallback, errorCallback);
        }
    }
}
