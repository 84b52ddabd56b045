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
		RoundStartStatisticEvent eventAsUpdated = (RoundStartStatisticEvent)eventToProcess;
		// Rounds started without a start bonus leave progress untouched.
		if(eventAsUpdated.startBonues == null)
		{
			return;
		}
		
		// Keeps the maximum MaxMatches seen, so progress never decreases.
		if (eventAsUpdated.startBonues.MaxMatches > collected)
		{
			collected = eventAsUpdated.startBonues.MaxMatches;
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
