/// <summary>
/// Scrolls the city map to the e-sport location and points at it. A tap opens e-sport through the
/// map's own handler and completes the sub-step. If the map panel is missing, the whole step ends.
/// </summary>
public class TutorialStepEsportSub2 : BaseTutorialSubStep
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
        // The map scrolls during preparation, before base preparation and before the arrow is
        // placed on EsportRect.
        cityMap.MoveToTarget(cityMap.EsportRect);
        base.PrepareRequirements();
    }
    public override void ProcessSubStep()
    {
        string description = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB2_TEXT);
        GetPanel().Init(cityMap.EsportRect.gameObject, () =>
        {
            cityMap.OnESportButtonClicked();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, description);
    }
}
