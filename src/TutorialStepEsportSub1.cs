/// <summary>
/// Shows the opening e-sport message, choosing what dismissal does. If an input popup is already on
/// top, dismissal jumps ahead to TutorialStepEsportSub4. Otherwise all screens close first and
/// dismissal just completes this sub-step.
/// </summary>
public class TutorialStepEsportSub1 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        // This is an exact type comparison against the current top panel.
        if (ScreenController.Instance.GetTop().GetType() == typeof(InputPopupPanel))
        {
            ShowPopup(() =>
            {
                mainStep.GoToTutorialStep(typeof(TutorialStepEsportSub4));
                mainStep.SkipTutorialStep();
            });
        }
        else
        {
            ScreenController.Instance.CloseAll();
            ShowPopup(CompliteSubStep);
        }
    }

    private void ShowPopup(Callbacks.EmptyCallback callback)
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB1_DESCRIPTION);
        GetPanel().Init(description, callback, TutorialState.StateA);
    }
}
