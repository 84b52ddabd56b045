/// <summary>
/// Points at the character that the inventory panel marks as the correct one to select; tapping it
/// fires that character's click and completes the sub-step. Preparation first scrolls the inventory
/// to its last page. When the owning step is TutorialStep5, it also lets that step assign the
/// revived character to the panel.
/// </summary>
public class TutorialStep6Sub1_2 : BaseTutorialSubStep
{
    private CharacterInventoryPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CharacterInventoryPanel panel");
            // If the inventory panel is missing, the whole step ends and base preparation is
            // skipped.
            mainStep.TutorialComplited();
            return;
        }
        panel.MoveToLastPage();

        if (mainStep is TutorialStep5 tutorialStep5)
        {
            tutorialStep5.AssignToCharacterBeenRevived(panel);
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB1_2_TEXT);
        GetPanel().Init(panel.CorrectActorToSelect.gameObject, () =>
        {
            panel.CorrectActorToSelect.OnCharacterClick();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, description);
    }
}
