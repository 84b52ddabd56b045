/// <summary>
/// Completes only when the e-sport panel raises OnNameEntered, not when the message is dismissed,
/// because the message gets no callback. The handler unsubscribes itself first, so a later name
/// entry cannot complete the sub-step again.
/// </summary>
public class TutorialStepEsportSub4 : BaseTutorialSubStep
{
    private ESportPanelNew panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ESportPanelNew panel");
            mainStep.TutorialComplited();
            return;
        }

        panel.OnNameEntered += OnNameEntered;
        base.PrepareRequirements();
    }

    private void OnNameEntered()
    {
        panel.OnNameEntered -= OnNameEntered;

        CompliteSubStep();
    }

    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB4_TEXT);

        // No callback is passed, so dismissal never calls CompliteSubStep here.
        GetPanel().Init(description, null, TutorialState.StateA);
    }
}
