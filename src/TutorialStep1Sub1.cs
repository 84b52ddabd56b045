/*
 * Sends the one-time tutorial_started event during preparation. When run, it closes all screens
 * and shows a text-only panel that completes the sub-step through its callback.
 */
using UnityEngine;

public class TutorialStep1Sub1 : BaseTutorialSubStep
{
	public TutorialStep1Sub1()
	{
	}

	public override void PrepareRequirements()
	{
		TutorialManager.CheckToSendTutorialEvent("tutorial_started");
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		ScreenController.Instance.CloseAll();
		BaseTutorialSubStep.GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB1_DESCRIPTION), new Callbacks.EmptyCallback(CompliteSubStep), TutorialState.StateA);
	}
}
