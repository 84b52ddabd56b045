/// <summary>
/// Second main-chain tutorial: nineteen sub-steps run in the listed order, covering opening the
/// Office level's RollPanel, its roll elements and squad selection.
/// </summary>
public class TutorialStep2 : BaseTutorialStep
{
	public TutorialStep2()
	{
		SubSteps.Add(new TutorialStep2Sub1());
		SubSteps.Add(new TutorialStep2Sub2());
		SubSteps.Add(new TutorialStep2Sub3());
		SubSteps.Add(new TutorialStep2Sub3_1());
		SubSteps.Add(new TutorialStep2Sub3_2());
		SubSteps.Add(new TutorialStep2Sub3_3());
		SubSteps.Add(new TutorialStep2Sub4());
		SubSteps.Add(new TutorialStep2Sub5());
		SubSteps.Add(new TutorialStep2Sub6());
		SubSteps.Add(new TutorialStep2Sub7());
		SubSteps.Add(new TutorialStep2Sub8());
		SubSteps.Add(new TutorialStep2Sub9());
		SubSteps.Add(new TutorialStep2Sub10());
		SubSteps.Add(new TutorialStep2Sub11());
		SubSteps.Add(new TutorialStep2Sub12());
		SubSteps.Add(new TutorialStep2Sub13());
		SubSteps.Add(new TutorialStep2Sub14());
		SubSteps.Add(new TutorialStep2Sub15());
		SubSteps.Add(new TutorialStep2Sub16());
	}

	public override void TutorialComplited()
	{
		// Progress 2 is saved before TutorialStep3 replaces TutorialManager.Step.
		base.TutorialComplited();
		TutorialManager.StartTutorial(new TutorialStep3());
	}
}
