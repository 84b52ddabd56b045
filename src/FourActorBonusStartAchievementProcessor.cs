/*
 * Keeps the largest MaxMatches of any start bonus seen at round start, so progress never goes
 * down: 3, then 5, then 2 leaves 5, which meets the target of 4.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class FourActorBonusStartAchievementProcessor : BaseAchievementEventProcessor
{
	public FourActorBonusStartAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(RoundStartStatisticEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		RoundStartStatisticEvent roundStartEvent = (RoundStartStatisticEvent)eventToProcess;
		// A round started without a bonus changes nothing and returns before any save.
		if(roundStartEvent.startBonues == null)
		{
			return;
		}
		
		if (roundStartEvent.startBonues.MaxMatches > collected)
		{
			collected = roundStartEvent.startBonues.MaxMatches;
		}

		if(collected >= valueNeedToCollected)
		{
			EventComplited();
		}

		AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
	}

	protected override void OnEventComplited()
	{
		base.OnEventComplited();
		Logger.Log("FourActorBonusStartAchievementProcessor complited");
	}
}
