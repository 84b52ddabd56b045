/// <summary>
/// Scrolls the city map to the store location and points at it. A tap only completes the sub-step
/// and does not call a map handler. If the map panel is missing, the whole step ends and base
/// preparation is skipped.
/// </summary>
public class TutorialStepStoreSub2 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }
        cityMap.MoveToTarget(cityMap.StoreRect);
        base.PrepareRequirements();
    }
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_STORE_SUB2_TEXT);
        GetPanel().Init(cityMap.StoreRect.gameObject, CompliteSubStep, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, description);
    }
}
