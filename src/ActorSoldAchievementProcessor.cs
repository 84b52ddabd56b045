/// <summary>
/// Adds the sold count carried by each ActorsSoldEvent to the running total. For example, selling
/// 10 at once starting from 95 gives 105, which meets the target of 100.
/// </summary>
public class ActorSoldAchievementProcessor : BaseAchievementEventProcessor
{
	public ActorSoldAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}
	
	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(ActorsSoldEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		ActorsSoldEvent soldEvent = (ActorsSoldEvent)eventToProcess;
		collected += soldEvent.count;
		
		if(collected >= valueNeedToCollected)
		{
			EventComplited();
		}

		AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
	}

	protected override void OnEventComplited()
	{
		base.OnEventComplited();
		Logger.Log("ActorSoldAchievementProcessor complited");
	}
}
