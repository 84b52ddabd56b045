/*
 * Connects the player's Google Play Games sign-in to their game account, either to link it, unlink
 * it, or load saved progress from it. StartConnect and LoadProgressFromAccount first check that
 * the Play Games app is installed and activate the platform. They then store the follow-up to run
 * in callbackRunAfterLogin and start a coroutine that signs out any existing session before
 * authenticating. A successful sign-in captures the server auth code and runs the stored
 * follow-up, which hands the code to PlayerData's account manager. The coroutine and Update share
 * initTimer as a 15-second timeout, and whichever finishes first zeroes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System;
using PlayFab;
using PlayFab.ClientModels;

public class GoogleConnectManager : MonoBehaviour, IAccounManager
{
    /// <summary>
    /// Static, so PlayGamesPlatform is configured and activated at most once per run, whichever
    /// instance or caller gets there first.
    /// </summary>
    private static bool isActivated = false;

    //PUBLIC MEMBERS

    public event Callbacks.IAccounManagerCallback    OnSuccessLinkToCallback;
    public event Callbacks.IAccounManagerErrorCallback OnFailLinkToCallback;

    public event Callbacks.IAccounManagerCallback OnSuccessUnlinkFromCallback;
    public event Callbacks.IAccounManagerErrorCallback OnFailUnlinkFromCallback;

    public event Callbacks.IAccounManagerCallback OnSuccessLoadAccounCallback;
    public event Callbacks.IAccounManagerCallback OnFailLoadAccountCallback;

    public string Name { get { return LocalizationProvider.GetString(StringKey.GOOGLE); } }

    //PRIVATE MEMBERS
    private const string GOOGLE_PLAY_GAMES_APP_LINK = "market://details?id=com.google.android.play.games";

    private const float TIMER_LIMIT = 15;
    private float initTimer;

    private string googleAuthCode;

    void Start()
    {
        Activate();
    }

    public static void Activate()
    {
        // When the Play Games app is absent, activation is skipped without setting the flag, so a
        // later call can still activate once it is installed.
        if (!isActivated && IsGooglePlayServiceInstalled())
        {
            isActivated = true;

            // The server auth code requested here is what the follow-ups later pass to the account
            // manager.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestEmail()
                .RequestServerAuthCode(false)
                .RequestIdToken()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();
        }
    }

    /// <summary>
    /// Asks Android's package manager, through the current Unity activity, for the Play Games
    /// launch intent. A null intent or an exception from that query both give false.
    /// </summary>
    public static bool IsGooglePlayServiceInstalled()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.google.android.play.games");
        }
        catch (Exception e)
        {
            Debug.Log("exception" + e.Message);
        }

        return (launchIntent != null);
    }

    /// <summary>
    /// Both buttons report a link failure with a null error. OK also opens the store page for the
    /// Play Games app first.
    /// </summary>
    private void ShowInstallGooglePopup()
	{
		MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.REQUIRE_GPG_TITLE), LocalizationProvider.GetString(StringKey.REQUIRE_GPG_DESC),
			new Callbacks.EmptyCallback(() =>
			{
				Application.OpenURL(GOOGLE_PLAY_GAMES_APP_LINK);
				if (OnFailLinkToCallback != null)
					OnFailLinkToCallback(this, null);
            }), LocalizationProvider.GetString(StringKey.OK), new Callbacks.EmptyCallback(() =>
            {
				if (OnFailLinkToCallback != null)
					OnFailLinkToCallback(this, null);
            }), LocalizationProvider.GetString(StringKey.CANCEL));
	}

	public void StartConnect()
	{
		if (IsGooglePlayServiceInstalled())
		{
			Activate();
			// Must be set before InitGoogle, since the sign-in callback reads it when
			// authentication succeeds.
			callbackRunAfterLogin = LinkToServer;
			InitGoogle();
		}
		else
		{
			ShowInstallGooglePopup();
		}
	}

	public void LoadProgressFromAccount()
	{
		if (IsGooglePlayServiceInstalled())
		{
			Activate();
			callbackRunAfterLogin = LoadProgressCallback;
			InitGoogle();
		}
		else
		{
			ShowInstallGooglePopup();
		}
	}

	public void Unlink()
	{
		UnlinkFromAccount();
	}

    void InitGoogle()
    {
        // Arms the timeout that Update counts down. The coroutine's frame waits and 3-second pause
        // all count against it.
        initTimer = TIMER_LIMIT;
        StartCoroutine(StartGoogleAuthentication());
    }

    IEnumerator StartGoogleAuthentication()
    {
        yield return null;
        
        // Signing out and waiting until the session has ended forces a fresh authentication, and
        // with it a fresh server auth code.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.SignOut();

        while (PlayGamesPlatform.Instance.IsAuthenticated())
            yield return null;

        yield return new WaitForSeconds(3.0f);

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                googleAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
                OnInitComplete();
            }
            else
            {
                // Zeroing the timer keeps Update from reporting a second failure for the same
                // attempt.
                initTimer = 0;
                if (OnFailLinkToCallback != null)
                    OnFailLinkToCallback(this, null);
            }
        });
    }

    void OnInitComplete()
    {
        // A zero timer means Update already reported a timeout, so a sign-in finishing after 15
        // seconds runs no follow-up.
        if (initTimer <= 0) return;

        initTimer = 0;

        if (callbackRunAfterLogin != null)
            callbackRunAfterLogin();
    }

    public void LinkToServer()
    {
        // Uses the auth code captured in the coroutine. On success, completed achievements are
        // also sent to the social network.
        PlayerData.Instance.AccountManager.LinkWithGoogle(googleAuthCode, OnSuccessLinkGoogleToAccount, OnFailLinkGoogleToAccount);
    }

    void OnSuccessLinkGoogleToAccount()
    {
		AchievementManager.SendComplitedAchievementsToSocialNetwork();
		if (OnSuccessLinkToCallback != null)
            OnSuccessLinkToCallback(this);
    }

    void OnFailLinkGoogleToAccount(PlayFabError _error)
    {
        if (OnFailLinkToCallback != null)
            OnFailLinkToCallback(this, _error);
    }


    private void UnlinkFromAccount()
    {
        PlayerData.Instance.AccountManager.UnlinkFromGoogle(OnSuccessUnlinkGoogleFromAccount, OnFailUnlinkGoogleFromAccount);
    }

    void OnSuccessUnlinkGoogleFromAccount()
    {
        if (OnSuccessUnlinkFromCallback != null)
            OnSuccessUnlinkFromCallback(this);
    }

    void OnFailUnlinkGoogleFromAccount(PlayFabError _error)
    {
        if (OnFailUnlinkFromCallback != null)
            OnFailUnlinkFromCallback(this, _error);
    }


    /// <summary>
    /// Sends completed achievements, then signs in to the account with the Google auth code. The
    /// failure event carries no error object.
    /// </summary>
    void LoadProgressCallback()
    {
        AchievementManager.SendComplitedAchievementsToSocialNetwork();
		PlayerData.Instance.AccountManager.LoginWithGoogle(googleAuthCode, (result) =>
        {            
            if (OnSuccessLoadAccounCallback != null)
                OnSuccessLoadAccounCallback(this);

        },(error) =>
        {
            if (OnFailLoadAccountCallback != null)
                OnFailLoadAccountCallback(this);
        });
    }

    void Update()
    {
        // With 0.02-second frames, 15 seconds runs out after about 750 frames. The failure is then
        // reported exactly once, because the timer is clamped to zero.
        if (initTimer > 0)
        {
            initTimer -= Time.deltaTime;
            if (initTimer <= 0)
            {
                initTimer = 0;
                if (OnFailLinkToCallback != null)
                    OnFailLinkToCallback(this, null);
            }
        }
    }

	/// <summary>
	/// Holds LinkToServer or LoadProgressCallback. Each new StartConnect or LoadProgressFromAccount
	/// call overwrites it.
	/// </summary>
	private Callbacks.EmptyCallback callbackRunAfterLogin;
}
