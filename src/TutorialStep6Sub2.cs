using System.Collections;

/// <summary>
/// Highlights the select-character panel's level view and completes when the player taps it.
/// Closing the panel before that runs a close action, which waits two frames, closes the tutorial
/// panel and sends the step back to TutorialStep6Sub1_2. The tap handler removes that close action
/// before completing, so finishing normally never triggers the restart.
/// </summary>
public class TutorialStep6Sub2 : BaseTutorialSubStep
{
    private SelectCharacterPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectCharacterPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        panel.AddCloseActions(RestartTutorialStep);

        base.PrepareRequirements();
    }

    private void RestartTutorialStep()
    {
        // The delayed restart runs on MainController's coroutine runner.
        MainController.Instance.StartCoroutine(RestartTutorInFewFrames());
    }

    private IEnumerator RestartTutorInFewFrames()
    {
        // Two frames pass after the panel closes before the tutorial panel is closed and the step
        // rewinds.
        yield return null;
        yield return null;

        TutorialPanel tutorialPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
        if (tutorialPanel != null)
        {
            tutorialPanel.Close();
        }

        mainStep.GoToTutorialStep(typeof(TutorialStep6Sub1_2));
        mainStep.SkipTutorialStep();
    }

    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB2_TEXT);
        GetPanel().Init(panel.CharacterLevelView, () =>
        {
            panel.RemoveCloseAction(RestartTutorialStep);
            CompliteSubStep();
        }, ArrowPosition.Left, TutorialState.StateB, false, 0.2f, description);
    }
}
