/*
 * Records which arena tournaments have been launched as bits in collected. The last character of
 * the ID, a digit from 1 to 9, sets the bit at that number minus one.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ESportsStartAchievementProcessor : BaseAchievementEventProcessor
{
	public ESportsStartAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(EsportLaunchedStatisticEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		EsportLaunchedStatisticEvent launchedEvent = (EsportLaunchedStatisticEvent)eventToProcess;
		int tournamentNumber = 0;
		// Only the final character is parsed. IDs ending in 1, 2, 3 and 4 build the mask 1, 3, 7,
		// 15, which meets a target of 15 once all four are launched. A repeat launch sets a bit
		// that is already on, leaves the value unchanged and so causes no save.
		bool success = int.TryParse(launchedEvent.ESportId.Substring(launchedEvent.ESportId.Length - 1, 1), out tournamentNumber);
		if (success)
		{
			// Zero has no bit position, so it is rejected as a setup error, like a non-digit
			// ending; neither case saves.
			if(tournamentNumber == 0)
			{
				Logger.Log(LogMode.Error, LoggerLogType.ESport, "bad ESPORT id setup " + launchedEvent.ESportId);
				return;
			}
			
			collected |= 1 << (tournamentNumber - 1);
			
			if(collected >= valueNeedToCollected)
			{
				EventComplited();
			}
	
			AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
		}
		else
		{
			Logger.Log(LogMode.Error, LoggerLogType.ESport, "bad ESPORT id setup " + launchedEvent.ESportId);
		}
	}

	protected override void OnEventComplited()
	{
		base.OnEventComplited();
		Logger.Log("RoundStartAchievementProcessor complited");
	}
}
