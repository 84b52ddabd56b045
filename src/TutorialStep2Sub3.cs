/*
 * Highlights RollPanel's reroll button with a top arrow, StateB and the boolean argument true. If
 * GetExistPanel finds no RollPanel, preparation marks the owning tutorial complete instead.
 */
using UnityEngine;

public class TutorialStep2Sub3 : BaseTutorialSubStep
{
	private RollPanel panel;

	public TutorialStep2Sub3()
	{
	}

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<RollPanel>();
		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No RollPanel panel");
			mainStep.TutorialComplited();
			return;
		}
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(panel.RerollButton, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB3_TEXT));
	}
}
