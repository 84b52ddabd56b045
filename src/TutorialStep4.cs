/*
 * Walks the player through opening a first parcel on the city map, then chains into TutorialStep5.
 * The constructor fixes the order of sub-steps. Each sub-step that needs a screen looks it up in
 * PrepareRequirements and ends the whole step if it is missing; otherwise it points the tutorial
 * panel at a control whose action performs the real UI call and then advances. The three
 * parcel-opening sub-steps drive ParcelOpenPanel through successive states on repeated presses of
 * the same button. The back button stays hidden from sub-step 3_1 until sub-step 5.
 */
using System;
using UnityEngine;

public class TutorialStep4 : BaseTutorialStep
{
    public TutorialStep4()
    {
        SubSteps.Add(new TutorialStep4Sub0());
        SubSteps.Add(new TutorialStep4Sub1());
        SubSteps.Add(new TutorialStep4Sub2());
        SubSteps.Add(new TutorialStep4Sub3_1());
        SubSteps.Add(new TutorialStep4Sub3_2());
        SubSteps.Add(new TutorialStep4Sub3_3());
        SubSteps.Add(new TutorialStep4Sub4());
        SubSteps.Add(new TutorialStep4Sub5());
    }

    /// <summary>
    /// Finishing this step, whether normally or through a sub-step's early exit via
    /// mainStep.TutorialComplited, starts TutorialStep5.
    /// </summary>
    public override void TutorialComplited()
    {
        base.TutorialComplited();
        TutorialManager.StartTutorial(new TutorialStep5());
    }
}

public class TutorialStep4Sub0 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
      
        // With at least one parcel, the tutorial goes on through SkipTutorialStep. With a count of
        // 0 there is nothing to open, so the whole step ends and the chain moves to TutorialStep5.
        if(PlayerData.Instance.DataModel.Parcels.Count > 0)
        {
            this.mainStep.SkipTutorialStep();
        } else
        {
            Debug.LogError("not logged in or has not parcels");
            this.mainStep.TutorialComplited();
        }
    }
}

public class TutorialStep4Sub1 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        BaseTutorialSubStep.GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB1_DESCRIPTION), CompliteSubStep, TutorialState.StateA);
    }
}

public class TutorialStep4Sub2 : BaseTutorialSubStep
{
    CityMapPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CityMapPanel panel");
            this.mainStep.TutorialComplited();
            // Returning here keeps base.PrepareRequirements from running once the step has been
            // ended.
            return;
        } 

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // The arrow targets the parcels view. The action opens it through the inventory panel
        // before advancing, and the following sub-steps expect a ParcelOpenPanel to exist.
        BaseTutorialSubStep.GetPanel().Init(panel.subInventoryPanel.parcelsModelView.gameObject, () => 
        {
           
            panel.subInventoryPanel.OnParcelElementClick();
            CompliteSubStep();
        }, ArrowPosition.Bottom, TutorialState.StateA, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB2_TEXT));
    }
}

public class TutorialStep4Sub3_1 : BaseTutorialSubStep
{
    ParcelOpenPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        // The back button is hidden while the parcel is being opened; TutorialStep4Sub5 turns it
        // back on.
        panel.backButtonGO.SetActive(false);
        base.PrepareRequirements();

    }

    public override void ProcessSubStep()
    {
        // First of three presses on the same open button: this one only shakes the parcel.
        BaseTutorialSubStep.GetPanel().Init(panel.openParcelButton.gameObject, () =>
        {
            panel.ShakeParcel();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateA, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB3_1_TEXT));
    }
}

public class TutorialStep4Sub3_2: BaseTutorialSubStep
{
    ParcelOpenPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        base.PrepareRequirements();

    }

    public override void ProcessSubStep()
    {
        BaseTutorialSubStep.GetPanel().Init(panel.openParcelButton.gameObject, () =>
        {
            panel.ShakeParcel();

            // Second press: after the shake, the parcel is moved to the ContainerAdded state.
            panel.SetParcelState(ParcelOpenState.ContainerAdded);
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateA, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB3_2_TEXT));
    }
}

public class TutorialStep4Sub3_3 : BaseTutorialSubStep
{
    ParcelOpenPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        base.PrepareRequirements();

    }

    public override void ProcessSubStep()
    {
        // Third press shakes the parcel, moves the parcel and its foreground to ParcelItemsAdded,
        // shows the rewards and saves player data. It does not complete the sub-step; that is left
        // to OnRewardShowed.
        BaseTutorialSubStep.GetPanel().Init(panel.openParcelButton.gameObject, () =>
        {
            panel.ShakeParcel();
            panel.SetParcelState(ParcelOpenState.ParcelItemsAdded);
            panel.SetParcelForegroundState(ParcelOpenState.ParcelItemsAdded);
            panel.ShowTutorialRewards(OnRewardShowed);
            PlayerData.Instance.SaveAll();
        }, ArrowPosition.Top, TutorialState.StateA, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB3_3_TEXT));
    }

    /// <summary>
    /// Runs once the rewards are shown. The duplicate panel's OK button is made non-interactable,
    /// and CompliteSubStep is added to the panel's close actions, so closing that panel is what
    /// advances the tutorial.
    /// </summary>
    void OnRewardShowed()
    {
        ActorDublicatePanel actorDublicatePanel = ScreenController.Instance.GetExistPanel<ActorDublicatePanel>();
        actorDublicatePanel.OkButton.interactable = false;
        actorDublicatePanel.AddCloseActions(new Action[]{ CompliteSubStep });
    }
}


public class TutorialStep4Sub4 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
     {
        BaseTutorialSubStep.GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB4_DESCRIPTION), CompliteSubStep, TutorialState.StateA);
    }
}

public class TutorialStep4Sub5 : BaseTutorialSubStep
{
    ParcelOpenPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        panel.backButtonGO.SetActive(true);
        base.PrepareRequirements();

    }

    public override void ProcessSubStep()
    {
        // Leaving the parcel screen closes it and completes the step's last sub-step.
        BaseTutorialSubStep.GetPanel().Init(panel.backButtonGO, () =>  {
            panel.Close();
            CompliteSubStep();
        }, ArrowPosition.Bottom, TutorialState.StateA, true);
    }
}
