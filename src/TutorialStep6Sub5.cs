/// <summary>
/// Points at the upgrade button of the open character detail panel. A tap runs the panel's own
/// OnUpgradeClick and then completes, which opens the upgrade popup that the next sub-step expects
/// on top. If the detail panel is missing, the whole step ends.
/// </summary>
public class TutorialStep6Sub5 : BaseTutorialSubStep
{
    private CharacterDetailInfoPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CharacterDetailInfoPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CharacterDetailInfoPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB5_TEXT);
        GetPanel().Init(panel.UpgradeButtonGO, () =>
        {
            panel.OnUpgradeClick();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, description);
    }
}
