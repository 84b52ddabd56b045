// Stand-in for the Google Play Games plugin (GooglePlayGames, .BasicApi): a social platform signed out
// unless a test signs a user in (PlayGamesPlatform.SignInForTest); the server auth code is "auth-" + id.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        internal bool serverAuthCode;

        public class Builder
        {
            private PlayGamesClientConfiguration configuration;

            // Email and id token are not read by the game; only the server auth code is honoured.
            public Builder RequestEmail() => this;
            public Builder RequestIdToken() => this;

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                configuration.serverAuthCode = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => configuration;
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>Saved games (imported by the game, not used).</summary>
    public interface ISavedGameClient { }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform instance;
        private PlayGamesClientConfiguration configuration;

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance.configuration = configuration; }

        /// <summary>Makes this the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>Test hook: signs the Google user in with <paramref name="id"/> (null signs out).</summary>
        public static void SignInForTest(string id) => Instance.SignIn(id);

        public bool IsAuthenticated() => authenticated;

        /// <summary>Signs out; the device keeps its account, so Authenticate signs in again.</summary>
        public void SignOut() { authenticated = false; }

        /// <summary>Null unless signed in with a configuration asking for it.</summary>
        public string GetServerAuthCode() => authenticated && configuration.serverAuthCode ? "auth-" + id : null;

        public void ShowAchievementsUI()
        {
            if (DebugLogEnabled)
                Debug.Log("PlayGamesPlatform: achievements UI");
        }
    }
}
