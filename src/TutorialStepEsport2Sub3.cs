/*
 * Points at the selected tab's speed-up button, with a timer started during preparation. If
 * TUTORIAL_ESPORT_TIME seconds pass with no tap, the timer re-initializes the same tutorial panel
 * to point at the collect button. Both taps go through OnSpeedUpClick, which speeds up and cleans
 * up the tab, then completes. The timer starts before ProcessSubStep stores tutorialPanel, so it
 * depends on that field being set by the time the wait ends.
 */
using System.Collections;

using UnityEngine;

public class TutorialStepEsport2Sub3 : BaseTutorialSubStep
{
    private ESportPanelNew panel;

    private TutorialPanel tutorialPanel;

    /// <summary>
    /// Set on the first tap and read only once, when the timer's wait ends.
    /// </summary>
    private bool alreadyClicked;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }

        MainController.Instance.StartCoroutine(EWaitTillTimeEnds());

        base.PrepareRequirements();
    }
    public override void ProcessSubStep()
    {
        // Stored so the timer coroutine can later re-initialize this same panel.
        tutorialPanel = GetPanel();
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB3_CLICK_TEXT);
        tutorialPanel.Init(panel.SelectedESportTab.SpeedupButton.gameObject, OnSpeedUpClick, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, description);
    }

    private IEnumerator EWaitTillTimeEnds()
    {
        yield return new WaitForSeconds(PublicVariables.TUTORIAL_ESPORT_TIME);

        if (alreadyClicked)
        {
            yield break;
        }

        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB3_COLLECT_TEXT);
        // The collect button reuses OnSpeedUpClick, so both buttons finish the sub-step the same
        // way.
        tutorialPanel.Init(panel.SelectedESportTab.CollectButton.gameObject, OnSpeedUpClick, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, description);
    }

    private void OnSpeedUpClick()
    {
        alreadyClicked = true;

        panel.SelectedESportTab.SpeedupEsportTutorial();
        panel.SelectedESportTab.Cleenup();
        CompliteSubStep();
    }
}
