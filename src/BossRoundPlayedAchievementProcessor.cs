/*
 * Counts boss-objective rounds that end with no actors dead. It inherits its event filter from
 * SurvivalRoundPlayedAchievementProcessor and casts the event to RoundPlayedStatisticEvent.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class BossRoundPlayedAchievementProcessor : SurvivalRoundPlayedAchievementProcessor
{
	public BossRoundPlayedAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		RoundPlayedStatisticEvent roundPlayedEvent = (RoundPlayedStatisticEvent)eventToProcess;
		// The whole test is a Boss objective plus zero actorsDeadInSnake; isVistory is not read.
		if(roundPlayedEvent.objective == GameObjective.Boss && roundPlayedEvent.actorsDeadInSnake == 0)
		{
			collected++;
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
		Logger.Log("BossRoundPlayedAchievementProcessor complited");
	}
}
