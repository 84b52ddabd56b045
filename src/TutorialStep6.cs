/*
 * Opens the levelling tutorial, TutorialStep6, whose constructor fixes thirteen sub-steps in
 * order. Sub-step 0 ends the step at once when any character is above level 1. Otherwise, after
 * its description, it jumps ahead to match whichever character screen is already open.
 */
using UnityEngine;

public class TutorialStep6 : BaseTutorialStep
{
    public TutorialStep6()
    {
        SubSteps.Add(new TutorialStep6Sub0());
        SubSteps.Add(new TutorialStep6Sub1_1());
        SubSteps.Add(new TutorialStep6Sub1_2());
        SubSteps.Add(new TutorialStep6Sub2());
        SubSteps.Add(new TutorialStep6Sub3());
        SubSteps.Add(new TutorialStep6Sub4());
        SubSteps.Add(new TutorialStep6Sub4_1());
        SubSteps.Add(new TutorialStep6Sub4_2());
		SubSteps.Add(new TutorialStep6Sub4_3());
        SubSteps.Add(new TutorialStep6Sub5());
        SubSteps.Add(new TutorialStep6Sub6());
        SubSteps.Add(new TutorialStep6Sub7());
        SubSteps.Add(new TutorialStep6Sub8());
    }
}


public class TutorialStep6Sub0 : BaseTutorialSubStep
{

    public override void ProcessSubStep()
    {
        if (PlayerData.Instance.DataModel.Characters.HasCharacterMoreThanLevel1())
        {
            this.mainStep.TutorialComplited();
            return;
        }
        BaseTutorialSubStep.GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB1_DESCRIPTION), CompliteSubStep, TutorialState.StateA);
    }

    /// <summary>
    /// Resumes from the open screen. SelectCharacterPanel on top jumps to TutorialStep6Sub2, and an
    /// existing CharacterInventoryPanel jumps to TutorialStep6Sub1_2. Only otherwise are all panels
    /// closed before the normal advance.
    /// </summary>
    public override void CompliteSubStep()
    {
        BasePanel basePanel = ScreenController.Instance.GetTop();

        if (basePanel.GetType() == typeof(SelectCharacterPanel))
        {
            this.mainStep.GoToTutorialStep(typeof(TutorialStep6Sub2));
            this.mainStep.SkipTutorialStep();
            return;
        } else if(ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>() != null)
        {
            Debug.Log("ProcessSubStep:::4");
            this.mainStep.GoToTutorialStep(typeof(TutorialStep6Sub1_2));
            this.mainStep.SkipTutorialStep();
            return;
        }


       

        ScreenController.Instance.CloseAll();

        base.CompliteSubStep();
    }
}


public class TutorialStep6Sub1_1 : BaseTutorialSubStep
{
    CityMapPanel cityMap;

    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();

        
        // Without the city map there is no home area to point at, so the whole step ends instead.
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            this.mainStep.TutorialComplited();
            return;
        }
        else cityMap.MoveToTarget(cityMap.HomeRect);

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // Pressing home opens the inventory and advances, with no check on character state.
        BaseTutorialSubStep.GetPanel().Init(cityMap.HomeRect.gameObject, ()=>
        {
            cityMap.OnInventoryButtonClicked();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateA, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB1_1_TEXT));
    }
}
