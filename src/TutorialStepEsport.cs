/// <summary>
/// Runs six e-sport sub-steps in the order they are added. TutorialComplited has an empty override,
/// so sub-step failure paths that call it have no effect here.
/// </summary>
public class TutorialStepEsport : BaseTutorialStep
{
    public TutorialStepEsport()
    {
        SubSteps.Add(new TutorialStepEsportSub1());
        SubSteps.Add(new TutorialStepEsportSub2());
        SubSteps.Add(new TutorialStepEsportSub3());
        SubSteps.Add(new TutorialStepEsportSub4());
        SubSteps.Add(new TutorialStepEsportSub5());
        SubSteps.Add(new TutorialStepEsportSub6());
    }
    public override void TutorialComplited()
    {

    }
}
