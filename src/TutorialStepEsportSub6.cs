/// <summary>
/// Shows a message with no callback, so dismissing it does not complete this sub-step.
/// </summary>
public class TutorialStepEsportSub6 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB6_TEXT);
        GetPanel().Init(description, null, TutorialState.StateA);
    }
}
