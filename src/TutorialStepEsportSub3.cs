/// <summary>
/// Shows a text message with no highlight; dismissing it completes the sub-step.
/// </summary>
public class TutorialStepEsportSub3 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB3_DESCRIPTION);
        GetPanel().Init(description, CompliteSubStep, TutorialState.StateA);
    }
}
