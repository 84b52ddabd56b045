/*
 * Counts victorious rounds on Nightmare difficulty, using the round-played event filter inherited
 * from SurvivalRoundPlayedAchievementProcessor.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class HardcoreRoundPlayedAchievementProcessor : SurvivalRoundPlayedAchievementProcessor
{
	public HardcoreRoundPlayedAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		RoundPlayedStatisticEvent roundPlayedEvent = (RoundPlayedStatisticEvent)eventToProcess;
		// Both conditions are needed. A Nightmare loss or a win on another difficulty leaves the
		// count unchanged, so AchievementValueUpdated skips the save.
		if(roundPlayedEvent.difficulty == GameDifficulty.Nightmare && roundPlayedEvent.isVistory)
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
		Logger.Log("HardcoreRoundPlayedAchievementProcessor complited");
	}
}
