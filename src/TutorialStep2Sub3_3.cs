/*
 * Highlights RollPanel's loot roll element with a top arrow and description, completing through
 * the panel callback. If no RollPanel is found, the owning tutorial is marked complete.
 */
using UnityEngine;

public class TutorialStep2Sub3_3 : BaseTutorialSubStep
{
	private RollPanel panel;

	public TutorialStep2Sub3_3()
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
		BaseTutorialSubStep.GetPanel().Init(panel.LootRollElementView, new Callbacks.EmptyCallback(CompliteSubStep), ArrowPosition.Top, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB3_3_TEXT));
	}
}
