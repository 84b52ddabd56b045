/*
 * Shared base for achievement processors. It holds the collected count, target and type, and
 * treats collected >= target as complete. On completion it reports 100 to Social for the type's
 * store ID, but only when the local user is signed in. Subclasses override ProccessEvent to decide
 * what counts and call AchievementValueUpdated to save.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class BaseAchievementEventProcessor : BaseEventProcessor
{
	protected int collected;
	protected int valueNeedToCollected;
	protected AchievementType currentAchievementType;


	/// <summary>
	/// Seeds collected from saved progress and points the completion callback at the virtual
	/// OnEventComplited, so subclass overrides run when it fires.
	/// </summary>
	public BaseAchievementEventProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) : base(SystemEventType.Global, null, null)
	{
		valueNeedToCollected = _valueNeededToCollect;
		collected = _collected;
		currentAchievementType = _currentAchievementType;
		eventComplited = OnEventComplited;
	}

	public override string FullDescription
	{
		get { return String.Format("{0} / {1}", collected, valueNeedToCollected); }
	}

	public override bool IsComplited => collected >= valueNeedToCollected;

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		collected++;
		ProcessEvent();
		AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
	}

	/// <summary>
	/// Runs only the target check without adding anything, so it completes only when saved progress
	/// already meets the target.
	/// </summary>
	public void SendToSocialNetwork() => ProcessEvent();

	protected void ProcessEvent()
	{
		if(collected >= valueNeedToCollected)
		{
			EventComplited();
		}
	}

	protected virtual void OnEventComplited()
	{
		// A signed-out user gets no report, but the saved count still stands, so a later resend
		// can report it.
		if (!Social.localUser.authenticated)
		{
			Logger.Log(LogMode.Warning, LoggerLogType.Achievement,"user no logged in, skip");
			return;
		}
		
		Logger.Log(LogMode.Normal, LoggerLogType.Achievement,"Send achievement");
		Social.ReportProgress(AchievementManager.GetAchievemnentIDByType(currentAchievementType), 100, success =>
		{
			// The same message is logged whether success is true or false.
			Logger.Log(LogMode.Normal, LoggerLogType.Achievement,"Achievement recived");
		});
	}
}
