/*
 * Highlights RollPanel's squad-select button with StateB and the boolean argument true. With no
 * RollPanel, preparation ends the owning tutorial.
 */
using UnityEngine;

public class TutorialStep2Sub4 : BaseTutorialSubStep
{
	private RollPanel panel;

	public TutorialStep2Sub4()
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
		BaseTutorialSubStep.GetPanel().Init(panel.SelectSquadButton, new Callbacks.EmptyCallback(delegate
		{
			// The callback clears the selected characters, then runs the panel's own click
			// handler, and only then completes the sub-step.
			PlayerData.Instance.DataModel.SelectedCharacters.Clear();
			panel.OnSelectSquadButtonClick();
			CompliteSubStep();
		}), ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB4_TEXT));
	}
}
