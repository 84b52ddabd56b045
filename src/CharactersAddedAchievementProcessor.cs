/*
 * Tracks how many characters the player owns, re-read from the saved character list each time a
 * character is added rather than counted up per event.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CharactersAddedAchievementProcessor : BaseAchievementEventProcessor
{
	public CharactersAddedAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(CharacterAddedEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		// This is an assignment, so the saved value follows the list size: owning 99 and adding
		// one gives 100 and completes. The event's own fields are not read.
		collected = PlayerData.Instance.DataModel.Characters.Characters.Count;

		if(collected >= valueNeedToCollected)
		{
			EventComplited();
		}

		AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
	}

	protected override void OnEventComplited()
	{
		base.OnEventComplited();
		Logger.Log("CharactersAddedAchievementProcessor complited");
	}
}
