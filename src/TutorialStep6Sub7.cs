/// <summary>
/// Sends the "tutorial_upgraded" event check, then shows a message that completes when dismissed.
/// </summary>
public class TutorialStep6Sub7 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_upgraded");

        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB7_DESCRIPTION);
        GetPanel().Init(description, CompliteSubStep, TutorialState.StateA);
    }
}
