/// <summary>
/// Adds one per ParcelOpenEvent without reading its contents and completes at the target, 50 for
/// the parcel achievement. Every event leads to a save because the count always changes.
/// </summary>
public class ParcelsOpenAchievementProcessor : BaseAchievementEventProcessor
{
	public ParcelsOpenAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType) 
		: base(_valueNeededToCollect, _collected, _currentAchievementType)
	{
	}

	public override bool SuitableEvent(BaseEvent eventToProcess) => eventToProcess.GetType() == typeof(ParcelOpenEvent);

	public override void ProccessEvent(BaseEvent eventToProcess)
	{
		collected++;
		if(collected >= valueNeedToCollected)
		{
			EventComplited();
		}

		AchievementManager.AchievementValueUpdated(currentAchievementType, collected);
	}

	protected override void OnEventComplited()
	{
		base.OnEventComplited();
		Logger.Log("ParcelsOpenAchievementProcessor complited");
	}
}
