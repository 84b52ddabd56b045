/*
 * Wraps one rewarded video ad behind static methods and one-shot callbacks. Init must run first:
 * it initializes the SDK, takes the shared ad instance, hooks its load, fail, close and reward
 * events, and starts the first load. Callers register an onLoaded callback through
 * LoadRewardedVideo and reward and failure callbacks through ShowRewardedVideo; each event handler
 * invokes its callback and then clears it, so each registration fires at most once. After a failed
 * load or a close, another load starts unless an ad is already loaded.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public static class AdsManager
{
    /// <summary>
    /// The same id is passed both to SDK initialization and to every load request.
    /// </summary>
    private static string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
    private static RewardBasedVideoAd rewardBasedVideo;
    private static InterstitialAd interstitial;

    /// <summary>
    /// Returns false rather than dereferencing a null instance when Init has not run yet.
    /// </summary>
    public static bool RewardedVideoReady
    {
        get
        {
            if (rewardBasedVideo != null)
            {
                return rewardBasedVideo.IsLoaded();
            }
            return false;
        }
    }

    #region delegates

    public static Callbacks.EmptyCallback RewardedVideoLoaded;
    public static Callbacks.StringCallback RewardedVideoShowFailed;
    public static Callbacks.EmptyCallback RewardedVideoApply;

    #endregion

    public static void Init()
    {
        MobileAds.Initialize(adUnitId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdFailedToLoad += OnAdsFailedToLoad;
        rewardBasedVideo.OnAdClosed += OnAdsClosed;
        rewardBasedVideo.OnAdLoaded += OnAdsLoaded;
        rewardBasedVideo.OnAdRewarded += OnAdsRewarded;

        Logger.Log(LogMode.Normal, LoggerLogType.Ads, "admob inited -------------");


        // Loading starts right away so an ad may be ready before the first show request.
        LoadRewardedVideo();
    }

    private static void LoadRewardedVideo()
    {
        RequestRewardBasedVideo();
    }

    private static void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
    }

    private static AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    private static void ShowRewardBasedVideo()
    {
        // If no ad is loaded, only a message is printed; callbacks stored by ShowRewardedVideo
        // stay set until a later ad event clears them.
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            MonoBehaviour.print("Reward based video ad is not ready yet");
        }
    }

    #region video callbacks

    private static void OnAdsLoaded(object sender, EventArgs args)
    {
        if (RewardedVideoLoaded != null)
            RewardedVideoLoaded();
        // Cleared after firing so a later load, such as the automatic reload after a close, does
        // not call the same listener again.
        RewardedVideoLoaded = null;
    }

    private static void OnAdsFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        if (RewardedVideoShowFailed != null)
        {
            RewardedVideoShowFailed(args.Message);
        }

        // Clearing both callbacks ends the pending show request, so a later reward event finds no
        // listener.
        RewardedVideoShowFailed = null;
        RewardedVideoApply = null;

        if (!RewardedVideoReady)
        {
            LoadRewardedVideo();
        }
    }

    private static void OnAdsClosed(object sender, EventArgs args)
    {
        // A close reports failure with "Closed" only if the reward handler has not already run,
        // because that handler clears RewardedVideoShowFailed; the reward event must come before
        // the close for the show to count as rewarded.
        if (RewardedVideoShowFailed != null)
            RewardedVideoShowFailed("Closed");
        RewardedVideoShowFailed = null;
        RewardedVideoApply = null;

        if (!RewardedVideoReady)
        {
            LoadRewardedVideo();
        }
    }

    private static void OnAdsRewarded(object sender, EventArgs args)
    {
        if (RewardedVideoApply != null)
            RewardedVideoApply();
        RewardedVideoApply = null;
        RewardedVideoShowFailed = null;
    }

    #endregion

    #region public api

    public static void LoadRewardedVideo(Callbacks.EmptyCallback onLoaded)
    {
        // Replaces any earlier onLoaded listener, so only the latest one is called.
        RewardedVideoLoaded = onLoaded;
        LoadRewardedVideo();
    }

    public static void ShowRewardedVideo(Callbacks.StringCallback onFail, Callbacks.EmptyCallback onApply)
    {
        if (!RewardedVideoReady)
        {

            if (onFail != null)
            {
                onFail("video not loaded");
            }
        }

        // Stored before Show so the ad events raised during playback reach these callbacks.
        RewardedVideoShowFailed = onFail;
        RewardedVideoApply = onApply;

        ShowRewardBasedVideo();
    }

    #endregion
}
