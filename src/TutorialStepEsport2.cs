/// <summary>
/// Runs nine e-sport sub-steps in the order they are added, with three text messages first.
/// TutorialComplited has an empty override, so sub-step failure paths that call it do nothing for
/// this step.
/// </summary>
public class TutorialStepEsport2 : BaseTutorialStep
{
    public TutorialStepEsport2()
    {
        SubSteps.Add(new TutorialStepEsport2Sub1());
        SubSteps.Add(new TutorialStepEsport2Sub1_1());
        SubSteps.Add(new TutorialStepEsport2Sub1_2());
        SubSteps.Add(new TutorialStepEsport2Sub2());
        SubSteps.Add(new TutorialStepEsport2Sub3());
        SubSteps.Add(new TutorialStepEsport2Sub4());
        SubSteps.Add(new TutorialStepEsport2Sub5());
        SubSteps.Add(new TutorialStepEsport2Sub6());
        SubSteps.Add(new TutorialStepEsport2Sub7());
    }
    public override void TutorialComplited()
    {

    }
}
