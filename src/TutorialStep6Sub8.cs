/// <summary>
/// Grants the tutorial bonus container parcel in TUTORIAL_BONUS_AMOUNT and saves all player data
/// before showing a message that completes on dismissal.
/// </summary>
public class TutorialStep6Sub8 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        PlayerData.Instance.DataModel.Parcels.Add("CONTAINER_TUTORIAL_BONUS", PublicVariables.TUTORIAL_BONUS_AMOUNT, false);
        PlayerData.Instance.SaveAll();
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB8_DESCRIPTION);
        GetPanel().Init(description, CompliteSubStep, TutorialState.StateA);
    }
}
