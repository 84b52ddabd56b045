/// <summary>
/// Points at the start button of the selected e-sport tab and completes when it is tapped.
/// Completion is overridden so that any path through CompliteSubStep starts the tab's tutorial run.
/// </summary>
public class TutorialStepEsport2Sub2 : BaseTutorialSubStep
{
    private ESportPanelNew panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB2_TEXT);
        GetPanel().Init(panel.SelectedESportTab.StartButtonGO, CompliteSubStep, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, description);
    }

    public override void CompliteSubStep()
    {
        // Runs before base completion, so the tutorial run has already started when the next
        // sub-step prepares and looks for the speed-up button.
        panel.SelectedESportTab.StartEsportTutorial();
        base.CompliteSubStep();
    }
}
