/// <summary>
/// Game Center account handler behind IAccounManager that reports to listeners through success and
/// failure events. Each event is raised with this instance and, for failures, an error that may be
/// null. StartConnect and LoadProgressFromAccount store the action to run after sign-in,
/// LinkToServer or LoadProgressCallback, then call InitGameCenter, which raises
/// OnFailLinkToCallback with a null error; Unlink likewise raises OnFailUnlinkFromCallback. The
/// StartGameCenterAuthentication coroutine waits one frame, authenticates Social.localUser only if
/// it isn't authenticated yet, and then calls OnInitComplete. OnInitComplete and Update share
/// initTimer as a one-shot gate: the stored action runs only while the timer is above zero, and
/// OnInitComplete zeroes it so Update cannot also report failure. Update counts the timer down by
/// frame time and raises OnFailLinkToCallback once when it reaches zero.
/// </summary>
public class GameCenterConnectManager : UnityEngine.MonoBehaviour, IAccounManager
{
	private const float TIMER_LIMIT = 15f;
	private float initTimer;
	private Callbacks.EmptyCallback callbackRunAfterLogin;
	public event Callbacks.IAccounManagerCallback OnSuccessLinkToCallback;
	public event Callbacks.IAccounManagerErrorCallback OnFailLinkToCallback;
	public event Callbacks.IAccounManagerCallback OnSuccessUnlinkFromCallback;
	public event Callbacks.IAccounManagerErrorCallback OnFailUnlinkFromCallback;
	public event Callbacks.IAccounManagerCallback OnSuccessLoadAccounCallback;
	public event Callbacks.IAccounManagerCallback OnFailLoadAccountCallback;
	public string Name
	{
		get
		{
			return LocalizationProvider.GetString(StringKey.GAME_CENTER);
		}
	}
	public void StartConnect()
	{
		this.callbackRunAfterLogin = new Callbacks.EmptyCallback(this.LinkToServer);
		this.InitGameCenter();
	}
	public void LoadProgressFromAccount()
	{
		this.callbackRunAfterLogin = new Callbacks.EmptyCallback(this.LoadProgressCallback);
		this.InitGameCenter();
	}
	public void Unlink()
	{
		this.UnlinkFromAccount();
	}
	private void InitGameCenter()
	{
		if (this.OnFailLinkToCallback != null)
		{
			this.OnFailLinkToCallback(this, null);
		}
	}
	private System.Collections.IEnumerator StartGameCenterAuthentication()
	{
		yield return null;
		if (!UnityEngine.Social.localUser.authenticated)
		{
			UnityEngine.Social.localUser.Authenticate(delegate(bool success)
			{
				if (success)
				{
					this.OnInitComplete();
				}
				else if (this.OnFailLinkToCallback != null)
				{
					this.OnFailLinkToCallback(this, null);
				}
			});
		}
		else
		{
			this.OnInitComplete();
		}
		yield break;
	}
	private void OnInitComplete()
	{
		if (this.initTimer <= 0f)
		{
			return;
		}
		this.initTimer = 0f;
		if (this.callbackRunAfterLogin != null)
		{
			this.callbackRunAfterLogin();
		}
	}
	public void LinkToServer()
	{
		if (this.OnFailLinkToCallback != null)
		{
			this.OnFailLinkToCallback(this, null);
		}
	}
	private void OnSuccessLinkToAccount()
	{
		AchievementManager.SendComplitedAchievementsToSocialNetwork();
		if (this.OnSuccessLinkToCallback != null)
		{
			this.OnSuccessLinkToCallback(this);
		}
	}
	private void OnFailLinkToAccount(PlayFab.PlayFabError _error)
	{
		if (this.OnFailLinkToCallback != null)
		{
			this.OnFailLinkToCallback(this, _error);
		}
	}
	private void UnlinkFromAccount()
	{
		if (this.OnFailUnlinkFromCallback != null)
		{
			this.OnFailUnlinkFromCallback(this, null);
		}
	}
	private void OnSuccessUnlinkFromAccount()
	{
		if (this.OnSuccessUnlinkFromCallback != null)
		{
			this.OnSuccessUnlinkFromCallback(this);
		}
	}
	private void OnFailUnlinkFromAccount(PlayFab.PlayFabError _error)
	{
		if (this.OnFailUnlinkFromCallback != null)
		{
			this.OnFailUnlinkFromCallback(this, _error);
		}
	}
	private void LoadProgressCallback()
	{
		AchievementManager.SendComplitedAchievementsToSocialNetwork();
		if (this.OnFailLoadAccountCallback != null)
		{
			this.OnFailLoadAccountCallback(this);
		}
	}
	private void Update()
	{
		if (this.initTimer > 0f)
		{
			this.initTimer -= UnityEngine.Time.deltaTime;
			if (this.initTimer <= 0f)
			{
				this.initTimer = 0f;
				if (this.OnFailLinkToCallback != null)
				{
					this.OnFailLinkToCallback(this, null);
				}
			}
		}
	}
}
