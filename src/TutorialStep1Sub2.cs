/*
 * Before it runs, this sub-step scrolls the city map to RSSTheatreRect. The panel then places a
 * top arrow and description over it and completes through its callback.
 */
using UnityEngine;

public class TutorialStep1Sub2 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStep1Sub2()
	{
	}

	public override void PrepareRequirements()
	{
		cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
		if (cityMap == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
			// Marking the owning tutorial complete here saves its progress number, so the rest of
			// its sub-steps are skipped.
			mainStep.TutorialComplited();
			return;
		}
		cityMap.MoveToTarget(cityMap.RSSTheatreRect);
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(cityMap.RSSTheatreRect.gameObject, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Top, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB2_DESCRIPTION));
	}
}
