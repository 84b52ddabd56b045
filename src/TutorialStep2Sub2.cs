/*
 * Shows a text-only tutorial description and completes the sub-step through the panel callback.
 */
using UnityEngine;

public class TutorialStep2Sub2 : BaseTutorialSubStep
{
	public TutorialStep2Sub2()
	{
	}

	public override void ProcessSubStep()
	{
		BaseTutorialSubStep.GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB2_DESCRIPTION), new Callbacks.EmptyCallback(CompliteSubStep), TutorialState.StateA);
	}
}
