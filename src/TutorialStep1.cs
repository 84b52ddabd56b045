/// <summary>
/// First main-chain tutorial: nine city-map sub-steps run in the listed order, and completion
/// records progress 1.
/// </summary>
public class TutorialStep1 : BaseTutorialStep
{
	public TutorialStep1()
	{
		SubSteps.Add(new TutorialStep1Sub1());
		SubSteps.Add(new TutorialStep1Sub2());
		SubSteps.Add(new TutorialStep1Sub4());
		SubSteps.Add(new TutorialStep1Sub5());
		SubSteps.Add(new TutorialStep1Sub6());
		SubSteps.Add(new TutorialStep1Sub8());
		SubSteps.Add(new TutorialStep1Sub9());
		SubSteps.Add(new TutorialStep1Sub10());
		SubSteps.Add(new TutorialStep1Sub11());
	}

	public override void TutorialComplited()
	{
		// Progress is saved before TutorialStep2 replaces TutorialManager.Step.
		base.TutorialComplited();
		TutorialManager.StartTutorial(new TutorialStep2());
	}
}
