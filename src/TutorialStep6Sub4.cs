/// <summary>
/// Shows a text-only message; dismissing it completes the sub-step.
/// </summary>
public class TutorialStep6Sub4 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB4_TEXT);
        GetPanel().Init(description, CompliteSubStep, TutorialState.StateA);
    }
}
