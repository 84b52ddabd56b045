/*
 * Counts resurrections of GOAT-rarity actors toward the target and passes the count to
 * AchievementValueUpdated after every resurrection event.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ActorResurrectedAchievementProcessor : BaseAchievementEventProcessor
{
	public ActorResurrectedAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	/// <summary>
	/// Exact type comparison, so subclasses of ActorResurrectedEvent are not accepted.
	/// </summary>
	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(ActorResurrectedEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		ActorResurrectedEvent resurrectedEvent = (ActorResurrectedEvent)eventToProcess;
		// Only resurrections of GOAT-rarity actors count.
		if(resurrectedEvent.updatedActor.Rarity == ActorRarity.GOAT)
		{
			collected++;
		}
		
		// Once the target is met, this passes on every later event too, so the completion path
		// runs again each time.
		if(collected >= valueNeedToCollected)
		{
			EventComplited();
		}

		AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
	}

	protected override void OnEventComplited()
	{
		base.OnEventComplited();
		Logger.Log("ActorResurrectedAchievementProcessor complited");
	}
}
