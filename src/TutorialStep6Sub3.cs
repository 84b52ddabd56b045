/*
 * Same flow as the level-view sub-step before it: highlight the select-character panel's level
 * view and restart from TutorialStep6Sub1_2 if the panel is closed early. Here the tap also calls
 * OnGetInfoClicked, which is what the following CharacterDetailInfoPanel sub-steps need to be
 * open. The tap handler removes the restart close action before it does anything else.
 */
using System.Collections;

public class TutorialStep6Sub3 : BaseTutorialSubStep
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
        // Starts the two-frame-delayed restart on MainController's coroutine runner.
        MainController.Instance.StartCoroutine(RestartTutorInFewFrames());
    }

    private IEnumerator RestartTutorInFewFrames()
    {
        // Two frames pass after the close before the tutorial panel is closed and the step goes
        // back.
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
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB3_TEXT);
        GetPanel().Init(panel.CharacterLevelView, () =>
        {
            // The close action must be removed before OnGetInfoClicked, so that any panel close
            // during completion does not restart the step.
            panel.RemoveCloseAction(RestartTutorialStep);
            panel.OnGetInfoClicked();
            CompliteSubStep();
        }, ArrowPosition.Left, TutorialState.StateB, false, 0.2f, description);
    }
}
