/// <summary>
/// Requires the topmost panel to be an UpgradeActorPopup and points at its OK button; a tap runs
/// the popup's OnOk and then completes. Any other panel on top ends the whole step.
/// </summary>
public class TutorialStep6Sub6 : BaseTutorialSubStep
{
    private UpgradeActorPopup panel;

    public override void PrepareRequirements()
    {
        BasePanel topPanel = ScreenController.Instance.GetTop();
        // This is an exact type comparison, so a subclass of UpgradeActorPopup on top would also
        // end the step.
        if (topPanel.GetType() != typeof(UpgradeActorPopup))
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ConfirmPopupPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        panel = (UpgradeActorPopup)topPanel;

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB6_TEXT);
        GetPanel().Init(panel.ButtonOK, () =>
        {
            panel.OnOk();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, description);
    }
}
