/// <summary>
/// Counts actor updates that leave an actor at level 3 and completes when that count reaches its
/// target, which is 1 for the level-3 upgrade achievement.
/// </summary>
public class ActorUpdatedAchievementProcessor : BaseAchievementEventProcessor
{
	public ActorUpdatedAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(ActorUpdatedEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		ActorUpdatedEvent eventAsUpdated = (ActorUpdatedEvent)eventToProcess;
		// Tests for equality, not at-least: an update to level 4 does not count, and each update
		// that lands on level 3 adds one.
		if(eventAsUpdated.updatedActor.Level == 3)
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
		Logger.Log("ActorUpdatedAchievementProcessor complited");
	}
}
