/// <summary>
/// Shows a text message with no highlight; dismissing it completes the sub-step.
/// </summary>
public class TutorialStepEsport2Sub6 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB6_TEXT);
        GetPanel().Init(description, CompliteSubStep, TutorialState.StateA);
    }
}
