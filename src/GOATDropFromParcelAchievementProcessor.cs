/*
 * Counts added characters of GOAT rarity. It listens to the same CharacterAddedEvent as
 * CharactersAddedAchievementProcessor, so one addition can advance both.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GOATDropFromParcelAchievementProcessor : BaseAchievementEventProcessor
{
	public GOATDropFromParcelAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(CharacterAddedEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		CharacterAddedEvent characterAddedEvent = (CharacterAddedEvent)eventToProcess;
		// Only GOAT-rarity arrivals count.
		if(characterAddedEvent.addecActor.Rarity == ActorRarity.GOAT)
		{
			collected++;
		}
		
		// With a target of 1 the first GOAT completes it, and later additions of any rarity run
		// the completion path again because the count stays at or above the target.
		if(collected >= valueNeedToCollected)
		{
			EventComplited();
		}

		AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
	}

	protected override void OnEventComplited()
	{
		base.OnEventComplited();
		Logger.Log("GOATDropFromParcelAchievementProcessor complited");
	}
}
