/*
 * Closes all screens, scrolls the city map to the office and highlights it with the panel's
 * boolean argument set to true. On completion, it opens RollPanel for the level setup named Office
 * before advancing.
 */
using System;
using UnityEngine;

public class TutorialStep2Sub1 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStep2Sub1()
	{
	}

	public override void PrepareRequirements()
	{
		ScreenController.Instance.CloseAll();
		cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
		// With no CityMapPanel, the owning tutorial is marked complete and base preparation is
		// skipped.
		if (cityMap == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
			mainStep.TutorialComplited();
			return;
		}
		cityMap.MoveToTarget(cityMap.OfficeRect);
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(cityMap.OfficeRect.gameObject, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB1_TEXT));
	}

	public override void CompliteSubStep()
	{
		LevelSetup levelSetup = MainController.Instance.LevelSetups.Find((LevelSetup setup) => {
			return setup.Name.Equals("Office");
		});
		// Without an Office setup, a popup is shown and base.CompliteSubStep is skipped, so the
		// tutorial does not advance.
		if (levelSetup == null)
		{
			MainController.ShowConfirmPopup("bad level setup", "no such level seting in settings Office");
			return;
		}
		ScreenController.Instance.Show<RollPanel>(true).Init(levelSetup);
		base.CompliteSubStep();
	}
}
