// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, API before 5.x): a rewarded video loads on the next
// frame; shown, it rewards and closes on the frame after.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Nothing to set up: the stand-in serves its own video.
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>Interstitial ads (declared by the game, not used).</summary>
    public class InterstitialAd { }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        // The stand-in's own video always loads.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
        public event EventHandler<EventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            EngineLoop.NextFrame(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded;

        /// <summary>Opens the loaded video; it is watched to the end: rewarded, then closed.</summary>
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            EngineLoop.NextFrame(() =>
            {
                OnAdRewarded?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
