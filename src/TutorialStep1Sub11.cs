/*
 * Points a bottom arrow and description at the city map's subInventoryPanelGO without scrolling
 * the map, and completes through the panel callback.
 */
using UnityEngine;

public class TutorialStep1Sub11 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStep1Sub11()
	{
	}

	public override void PrepareRequirements()
	{
		// With no CityMapPanel, the owning tutorial is marked complete instead of preparing this
		// sub-step.
		cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
		if (cityMap == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
			mainStep.TutorialComplited();
			return;
		}
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(cityMap.subInventoryPanelGO, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Bottom, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB11_DESCRIPTION));
	}
}
