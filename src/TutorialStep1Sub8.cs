/*
 * Before it runs, this sub-step scrolls the city map to MallRect. The panel then places a top
 * arrow and description over it and completes through its callback.
 */
using UnityEngine;

public class TutorialStep1Sub8 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStep1Sub8()
	{
	}

	public override void PrepareRequirements()
	{
		// With no CityMapPanel, the owning tutorial is marked complete and base preparation is
		// skipped.
		cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
		if (cityMap == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
			mainStep.TutorialComplited();
			return;
		}
		cityMap.MoveToTarget(cityMap.MallRect);
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(cityMap.MallRect.gameObject, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Top, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB8_DESCRIPTION));
	}
}
