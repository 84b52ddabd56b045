// Stand-in for PlayFab's client SDK: the title's server, run in-process behind PlayFabClientAPI.
// State: <dir>/state.json (Newtonsoft), where <dir> is $PLAYFAB_STUB_DIR, or <temp>/PlayFabStub when
// unset. The file is read at every call and written after it, so a test starts fresh by pointing
// the variable at a new folder (or deleting the file); the login session is kept in memory and
// ends when the folder changes. $PLAYFAB_STUB_OFFLINE=1 makes every call fail with
// ServiceUnavailable.
// Title data: TitleData.json (key -> string), Catalog.json (catalog -> items; a container lists
// slots, each a weighted table ItemId -> weight of which one item is granted, plus optional
// Currencies), RedeemCodes.json (code -> {value, influencer}), Store.json (store id -> list of
// item CustomData), Profanity.json (words refused in display names). Each is taken from <dir> when
// present there, else from PlayFab/Data/ beside the assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    internal static class PlayFabServer
    {
        internal class State
        {
            public Dictionary<string, Player> Players = new Dictionary<string, Player>();
            public List<PlayerEvent> Events = new List<PlayerEvent>();
        }

        internal class Player
        {
            public string PlayFabId, DisplayName;
            /// <summary>Custom, Google, Facebook, GameCenter -> id.</summary>
            public Dictionary<string, string> Links = new Dictionary<string, string>();
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public List<string> RedeemedCodes = new List<string>();
        }

        internal class PlayerEvent
        {
            public string PlayFabId, EventName;
            public DateTime Timestamp;
            public Dictionary<string, object> Body;
        }

#pragma warning disable CS0649 // filled by the JSON reader
        internal class CatalogItem
        {
            public string ItemId, DisplayName;
            public List<Dictionary<string, int>> Container;
            public Dictionary<string, int> Currencies;
        }

        internal class Redeem
        {
            public string value, influencer;
        }
#pragma warning restore CS0649

        internal class Failure : Exception
        {
            public readonly PlayFabErrorCode Code;

            public Failure(PlayFabErrorCode _code, string _message) : base(_message)
            {
                Code = _code;
            }
        }

        /// <summary>
        /// The title's currency codes are fixed in code here, and any other code fails in Credit.
        /// PlayFab takes them from the title's economy settings.
        /// </summary>
        internal static readonly string[] Currencies = { "CO", "GE" };
        private static readonly Random random = new Random();
        private static string sessionId, sessionDir;

        internal static string Dir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYFAB_STUB_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "PlayFabStub") : dir;
            }
        }

        internal static bool LoggedIn
        {
            get { return sessionId != null && sessionDir == Dir; }
        }

        /// <summary>Runs one request against the stored state and saves it; login requests need no session.</summary>
        internal static T Handle<T>(Func<State, Player, T> _work, bool _login)
        {
            if (Environment.GetEnvironmentVariable("PLAYFAB_STUB_OFFLINE") == "1")
                throw new Failure(PlayFabErrorCode.ServiceUnavailable, "Cannot reach the server");
            string file = Path.Combine(Dir, "state.json");
            State state = File.Exists(file) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(file)) : new State();
            Player player = null;
            if (!_login && !state.Players.TryGetValue(sessionId, out player))
                throw new Failure(PlayFabErrorCode.AccountNotFound, "Player not found");
            T result = _work(state, player);
            Directory.CreateDirectory(Dir);
            File.WriteAllText(file, JsonConvert.SerializeObject(state, Formatting.Indented));
            return result;
        }

        internal static T ReadData<T>(string _name) where T : new()
        {
            string path = Path.Combine(Dir, _name);
            if (!File.Exists(path))
                path = Path.Combine(AppContext.BaseDirectory, "PlayFab", "Data", _name);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
        }

        /// <summary>The Google sign-in stand-in issues "auth-" + user id as the server auth code.</summary>
        internal static string GoogleId(string _authCode)
        {
            return _authCode != null && _authCode.StartsWith("auth-") ? _authCode.Substring(5) : _authCode;
        }

        internal static Player Owner(State _state, string _kind, string _id)
        {
            return _state.Players.Values.FirstOrDefault(p => p.Links.ContainsKey(_kind) && p.Links[_kind] == _id);
        }

        internal static LoginResult Login(State _state, string _kind, string _id, bool? _create, GetPlayerCombinedInfoRequestParams _info)
        {
            if (string.IsNullOrEmpty(_id))
                throw new Failure(PlayFabErrorCode.InvalidParams, _kind + " id is missing");
            Player player = Owner(_state, _kind, _id);
            bool created = player == null;
            if (created)
            {
                if (_create != true)
                    throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                player = new Player { PlayFabId = NewId() };
                player.Links[_kind] = _id;
                _state.Players[player.PlayFabId] = player;
            }
            sessionId = player.PlayFabId;
            sessionDir = Dir;
            return new LoginResult
            {
                PlayFabId = player.PlayFabId,
                NewlyCreated = created,
                InfoResultPayload = _info != null && _info.GetUserAccountInfo ? new GetPlayerCombinedInfoResultPayload { AccountInfo = Info(player) } : null
            };
        }

        internal static void Link(State _state, Player _player, string _kind, string _id)
        {
            if (string.IsNullOrEmpty(_id))
                throw new Failure(PlayFabErrorCode.InvalidParams, _kind + " id is missing");
            Player owner = Owner(_state, _kind, _id);
            if (owner != null && owner != _player)
                throw new Failure(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed by another player");
            if (owner == null && _player.Links.ContainsKey(_kind))
                throw new Failure(PlayFabErrorCode.AccountAlreadyLinked, "Player already has a " + _kind + " account linked");
            _player.Links[_kind] = _id;
        }

        internal static void Unlink(Player _player, string _kind)
        {
            if (!_player.Links.Remove(_kind))
                throw new Failure(PlayFabErrorCode.AccountNotLinked, "No " + _kind + " account linked");
        }

        internal static UserAccountInfo Info(Player _player)
        {
            string google, facebook, gameCenter;
            _player.Links.TryGetValue("Google", out google);
            _player.Links.TryGetValue("Facebook", out facebook);
            _player.Links.TryGetValue("GameCenter", out gameCenter);
            return new UserAccountInfo
            {
                PlayFabId = _player.PlayFabId,
                TitleInfo = new UserTitleInfo { DisplayName = _player.DisplayName },
                // Google's email is not known from the auth code; its id stands in for it.
                GoogleInfo = google == null ? null : new UserGoogleInfo { GoogleId = google, GoogleEmail = google },
                FacebookInfo = facebook == null ? null : new UserFacebookInfo { FacebookId = facebook },
                GameCenterInfo = gameCenter == null ? null : new UserGameCenterInfo { GameCenterId = gameCenter }
            };
        }

        internal static void SetDisplayName(State _state, Player _player, string _name)
        {
            if (_name == null || _name.Length < 3 || _name.Length > 25)
                throw new Failure(PlayFabErrorCode.InvalidParams, "Display name must be 3 to 25 characters");
            if (ReadData<List<string>>("Profanity.json").Any(w => _name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                throw new Failure(PlayFabErrorCode.ProfaneDisplayName, "Display name is profane");
            if (_state.Players.Values.Any(p => p != _player && string.Equals(p.DisplayName, _name, StringComparison.OrdinalIgnoreCase)))
                throw new Failure(PlayFabErrorCode.NameNotAvailable, "Name not available");
            _player.DisplayName = _name;
        }

        internal static void Credit(Player _player, string _currency, int _amount)
        {
            if (!Currencies.Contains(_currency))
                throw new Failure(PlayFabErrorCode.InvalidParams, "Unknown virtual currency " + _currency);
            int balance;
            _player.VirtualCurrency.TryGetValue(_currency, out balance);
            if (balance + _amount < 0)
                throw new Failure(PlayFabErrorCode.InsufficientFunds, "Insufficient funds in " + _currency);
            _player.VirtualCurrency[_currency] = balance + _amount;
        }

        /// <summary>Null or empty catalog means the first (primary) one.</summary>
        internal static CatalogItem Find(string _catalog, string _itemId)
        {
            Dictionary<string, List<CatalogItem>> catalogs = ReadData<Dictionary<string, List<CatalogItem>>>("Catalog.json");
            List<CatalogItem> items = string.IsNullOrEmpty(_catalog) ? catalogs.Values.FirstOrDefault() : catalogs.ContainsKey(_catalog) ? catalogs[_catalog] : null;
            CatalogItem item = items == null ? null : items.FirstOrDefault(i => i.ItemId == _itemId);
            if (item == null)
                throw new Failure(PlayFabErrorCode.ItemNotFound, "Item " + _itemId + " not in catalog " + _catalog);
            return item;
        }

        internal static ItemInstance Grant(Player _player, string _catalog, string _itemId)
        {
            CatalogItem item = Find(_catalog, _itemId);
            ItemInstance instance = new ItemInstance { ItemId = item.ItemId, ItemInstanceId = NewId(), DisplayName = item.DisplayName };
            _player.Inventory.Add(instance);
            return instance;
        }

        internal static UnlockContainerItemResult Unlock(Player _player, string _instanceId, string _catalog)
        {
            ItemInstance instance = _player.Inventory.FirstOrDefault(i => i.ItemInstanceId == _instanceId);
            if (instance == null)
                throw new Failure(PlayFabErrorCode.ItemNotFound, "No item instance " + _instanceId);
            // No key item is asked for or used up here, while PlayFab's unlock also needs and
            // consumes the container's key item when the catalog names one.
            CatalogItem container = Find(_catalog, instance.ItemId);
            if (container.Container == null)
                throw new Failure(PlayFabErrorCode.InvalidParams, instance.ItemId + " is not a container");
            _player.Inventory.Remove(instance);
            UnlockContainerItemResult result = new UnlockContainerItemResult
            {
                GrantedItems = container.Container.Select(slot => Grant(_player, _catalog, Pick(slot))).ToList(),
                VirtualCurrency = new Dictionary<string, uint>()
            };
            foreach (KeyValuePair<string, int> currency in container.Currencies ?? new Dictionary<string, int>())
            {
                Credit(_player, currency.Key, currency.Value);
                result.VirtualCurrency[currency.Key] = (uint)currency.Value;
            }
            return result;
        }

        /// <summary>One ItemId of a slot, by weight.</summary>
        private static string Pick(Dictionary<string, int> _slot)
        {
            int roll = random.Next(_slot.Values.Sum());
            foreach (KeyValuePair<string, int> entry in _slot)
            {
                roll -= entry.Value;
                if (roll < 0)
                    return entry.Key;
            }
            return _slot.Keys.Last();
        }

        internal static object CloudScript(State _state, Player _player, string _function, JObject _args)
        {
            switch (_function)
            {
                case "useRedeemCode":
                    string code = ((string)_args["redeemCode"] ?? "").ToLowerInvariant();
                    Redeem redeem = ReadData<Dictionary<string, Redeem>>("RedeemCodes.json")
                        .Where(c => c.Key.ToLowerInvariant() == code).Select(c => c.Value).FirstOrDefault();
                    if (redeem == null)
                        return new JObject { ["type"] = "noSuchRedeem" };
                    if (_player.RedeemedCodes.Contains(code))
                        return new JObject { ["type"] = "alreadyUsed" };
                    _player.RedeemedCodes.Add(code);
                    return new JObject { ["type"] = "added", ["value"] = redeem.value, ["influencer"] = redeem.influencer };
                case "addContainer":
                    string catalog = (string)_args["catalogId"];
                    string containerId = (string)_args["containerId"];
                    if (Find(catalog, containerId).Container == null)
                        throw new Failure(PlayFabErrorCode.InvalidParams, containerId + " is not a container");
                    return new JObject { ["itemInstanceId"] = Grant(_player, catalog, containerId).ItemInstanceId };
                default:
                    throw new Failure(PlayFabErrorCode.CloudScriptNotFound, "No cloud script function " + _function);
            }
        }

        /// <summary>Players holding the statistic, highest first; Position is 0-based.</summary>
        internal static List<PlayerLeaderboardEntry> Board(State _state, string _statistic)
        {
            return _state.Players.Values.Where(p => p.Statistics.ContainsKey(_statistic))
                .OrderByDescending(p => p.Statistics[_statistic]).ThenBy(p => p.PlayFabId, StringComparer.Ordinal)
                .Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.PlayFabId, DisplayName = p.DisplayName, StatValue = p.Statistics[_statistic], Position = i })
                .ToList();
        }
    }
}
