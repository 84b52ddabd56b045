/// <summary>
/// Shows the store intro message; its completion closes all open screens before base completion
/// runs.
/// </summary>
public class TutorialStepStoreSub1 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_STORE_SUB1_DESCRIPTION);
        GetPanel().Init(description, CompliteSubStep, TutorialState.StateA);
    }

    public override void CompliteSubStep()
    {
        ScreenController.Instance.CloseAll();
        base.CompliteSubStep();
    }
}
