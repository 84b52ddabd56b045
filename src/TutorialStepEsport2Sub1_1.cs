/// <summary>
/// Shows the second e-sport text message with no highlight; dismissing it completes the sub-step.
/// </summary>
public class TutorialStepEsport2Sub1_1 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB1_1_DESCRIPTION);
        GetPanel().Init(description, CompliteSubStep, TutorialState.StateA);
    }
}
