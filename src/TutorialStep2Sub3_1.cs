/*
 * During preparation, this sub-step starts RollPanel's tutorial roll. It then highlights the
 * difficulty roll element, passing 3.5 where its sibling sub-steps pass 0.2. With no RollPanel, it
 * ends the owning tutorial.
 */
using UnityEngine;

public class TutorialStep2Sub3_1 : BaseTutorialSubStep
{
	private RollPanel panel;

	public TutorialStep2Sub3_1()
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
		// Runs before base preparation, so the roll is already underway when the highlight
		// appears.
		panel.StartTutorialRoll();
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(panel.DifficultyRollElementView, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Top, TutorialState.StateA, false, 3.5f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB3_1_TEXT));
	}
}
