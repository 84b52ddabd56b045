/*
 * Before it runs, this sub-step scrolls the city map to MusicFestRect. The panel then places a
 * left arrow, unlike its siblings, and a description over it, and completes through its callback.
 */
using UnityEngine;

public class TutorialStep1Sub9 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStep1Sub9()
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
		cityMap.MoveToTarget(cityMap.MusicFestRect);
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(cityMap.MusicFestRect.gameObject, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Left, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB9_DESCRIPTION));
	}
}
