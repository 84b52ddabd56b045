/// <summary>
/// Points a left-side arrow at the job element of the open character detail panel and completes
/// when it is tapped. If that panel is not open, preparation ends the whole step and skips base
/// preparation.
/// </summary>
public class TutorialStep6Sub4_1 : BaseTutorialSubStep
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
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB4_1_TEXT);
        GetPanel().Init(panel.JobGO, CompliteSubStep, ArrowPosition.Left, TutorialState.StateA, 
            false, 0.2f, description);
    }
}
