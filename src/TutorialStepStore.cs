/// <summary>
/// Runs two store sub-steps in order; TutorialComplited has an empty override.
/// </summary>
public class TutorialStepStore : BaseTutorialStep
{
    public TutorialStepStore()
    {
        SubSteps.Add(new TutorialStepStoreSub1());
        SubSteps.Add(new TutorialStepStoreSub2());
    }
    public override void TutorialComplited()
    {

    }
}
