// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a device platform (Game Center) whose
// user is signed out unless a test signs one in (Social.SignInForTest); achievement reports are kept per account.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
        DateTime lastReportedDate { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
    }

    /// <summary>A platform with one local user; signed in only with the account a test gave.</summary>
    public class Local : ISocialPlatform, ILocalUser
    {
        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100;
            public DateTime lastReportedDate { get; set; }
        }

        private readonly Dictionary<string, List<Achievement>> achievements = new Dictionary<string, List<Achievement>>();
        private string account;

        private List<Achievement> Achievements => achievements.TryGetValue(account, out var list) ? list : achievements[account] = new List<Achievement>();

        public ILocalUser localUser => this;
        public bool authenticated { get; protected set; }
        public string id => authenticated ? account : null;

        /// <summary>The device's account becomes <paramref name="accountId"/> and is signed in; null signs out and removes it.</summary>
        internal void SignIn(string accountId)
        {
            account = accountId;
            authenticated = accountId != null;
        }

        /// <summary>The sign-in answers on the next frame: true only when the device has an account.</summary>
        public void Authenticate(Action<bool> callback)
        {
            EngineLoop.NextFrame(() =>
            {
                authenticated = account != null;
                callback?.Invoke(authenticated);
            });
        }

        /// <summary>Kept for the signed-in user's account only; progress never goes down.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
            {
                var a = Achievements.Find(x => x.id == achievementID);
                if (a == null)
                    Achievements.Add(a = new Achievement { id = achievementID });
                a.percentCompleted = Math.Max(a.percentCompleted, progress);
                a.lastReportedDate = DateTime.Now;
            }
            callback?.Invoke(authenticated);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(authenticated ? Achievements.ToArray() : new IAchievement[0]);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly Local gameCenter = new Local();

        /// <summary>The device's own platform (Game Center) until another is activated.</summary>
        public static ISocialPlatform Active { get; set; } = gameCenter;
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);

        /// <summary>Test hook: signs the Game Center user in with <paramref name="id"/> (null signs out).</summary>
        public static void SignInForTest(string id) => gameCenter.SignIn(id);
    }
}
