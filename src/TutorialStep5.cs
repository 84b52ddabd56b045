/*
 * Guides the player through reviving a dead character from the city map, and finishes the step as
 * soon as that character is alive, however that happens. StartTutorial starts a coroutine that
 * checks the character with id AARAV_BARISTA every frame. The step can also react to state changes
 * on the inventory panel's CorrectActorToSelect once AssignToCharacterBeenRevived has been called.
 * Both paths end in OnChracterBeenRevived, which tidies open panels and calls TutorialComplited,
 * and that starts TutorialStep6. The sub-steps go map, inventory, character, death ticket; the
 * last two restart from TutorialStep5Sub2 if their panel is closed while the character is still
 * dead.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialStep5 : BaseTutorialStep
{
    /// <summary>
    /// Inventory panel whose actor's CharacterStateChanged event is subscribed; it is kept so the
    /// handler can be removed again.
    /// </summary>
    CharacterInventoryPanel panelToUse;
    /// <summary>
    /// Handle of the polling coroutine; null when none is running.
    /// </summary>
    Coroutine coroutine;


    public TutorialStep5()
    {
        SubSteps.Add(new TutorialStep5Sub0());
        SubSteps.Add(new TutorialStep5Sub1());
        SubSteps.Add(new TutorialStep5Sub2());
        SubSteps.Add(new TutorialStep5Sub3());
        SubSteps.Add(new TutorialStep5Sub4());
    }

    public override void StartTutorial()
    {
        base.StartTutorial();
        StartWaitingCoroutine();
    }

    /// <summary>
    /// Stopping the poll and removing the event subscription before starting TutorialStep6 keeps
    /// either path from calling TutorialComplited a second time.
    /// </summary>
    public override void TutorialComplited()
    {
        base.TutorialComplited();
         StopWaitingCoroutine();
        UnassignToCharacterBeenRevived();
        TutorialManager.StartTutorial(new TutorialStep6());
    }

     void StartWaitingCoroutine()
    {
        // Stopping any earlier run first means repeated starts never leave two polls running.
        StopWaitingCoroutine();
        this.coroutine = MainController.Instance.StartCoroutine(WaitingCoroutine());
    }

    void StopWaitingCoroutine()
    {
        if (this.coroutine != null)
        {
            MainController.Instance.StopCoroutine(this.coroutine);
            this.coroutine = null;
        }
    }

    /// <summary>
    /// Checks once per frame, at end of frame, whether the character is alive. On the first alive
    /// frame it closes any tutorial panel with its close actions removed, clears the coroutine
    /// handle and reports a Normal state to OnChracterBeenRevived. Because the handle is already
    /// null, the StopWaitingCoroutine call inside TutorialComplited then does nothing.
    /// </summary>
    IEnumerator WaitingCoroutine()
    {
        
        while (true)
        {
            yield return new WaitForEndOfFrame();
            CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

            bool isDead = character.IsDead();
            if (!isDead)
            {
                TutorialPanel tutorialPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
                if (tutorialPanel != null)
                {
                    tutorialPanel.RemoveCloseActions();
                    tutorialPanel.Close();
                } 
                
                StopWaitingCoroutine();
                
                OnChracterBeenRevived(ArenaCharacterView.ArenaCharacterViewState.Normal);
            }
        }
    }

    public void AssignToCharacterBeenRevived(CharacterInventoryPanel _panelToUse)
    {
        this.panelToUse = _panelToUse;
        // Subscribing here gives the step a second way to finish, alongside polling.
        this.panelToUse.CorrectActorToSelect.CharacterStateChanged += OnChracterBeenRevived;
    }

    public void UnassignToCharacterBeenRevived()
    {
    
        // The null check makes this do nothing if AssignToCharacterBeenRevived was never called.
        if (this.panelToUse != null)
        {
              this.panelToUse.CorrectActorToSelect.CharacterStateChanged -= OnChracterBeenRevived;
        }
    }

    /// <summary>
    /// Locked and Dead states are ignored, and any other state counts as revived. For example,
    /// Normal removes the close actions from the top tutorial panel and the character selection
    /// panel before closing them, so the restart handlers of sub-steps 3 and 4 do not fire. It then
    /// dismisses the inventory panel, sends the tutorial event and ends the step.
    /// </summary>
    void OnChracterBeenRevived(ArenaCharacterView.ArenaCharacterViewState newState)
    {
        if (newState == ArenaCharacterView.ArenaCharacterViewState.Locked) return; //For locked charaters index
        if(newState != ArenaCharacterView.ArenaCharacterViewState.Dead)
        {
            BasePanel top = ScreenController.Instance.GetTop();
            // The exact type comparison matches TutorialPanel itself, not a subclass.
            if (top.GetType() == typeof(TutorialPanel))
            {
                top.RemoveCloseActions();
                top.Close();
            }
            
            SelectCharacterPanel selectCharacterPanel = ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
            if (selectCharacterPanel != null)
            {
                selectCharacterPanel.RemoveCloseActions();
                selectCharacterPanel.Close();
            }
            
            CharacterInventoryPanel inventoryPanel = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
            if (inventoryPanel != null)
            {
                inventoryPanel.OnBackgroundClicked();
            }

            TutorialManager.CheckToSendTutorialEvent("tutorial_revive_waited");

            TutorialComplited();
        }
        
    }
}

public class TutorialStep5Sub0 : BaseTutorialSubStep
{
    /// <summary>
    /// If the character is already alive there is nothing to revive, so the whole step ends.
    /// Otherwise this calls SkipTutorialStep without running base.PrepareRequirements, and
    /// ProcessSubStep is left empty.
    /// </summary>
    public override void PrepareRequirements()
    {
        CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

        bool isDead = character.IsDead();
        if (!isDead)
        {
            this.mainStep.TutorialComplited();
            return; 
        }
        this.mainStep.SkipTutorialStep(); 
    }
    public override void ProcessSubStep()
    {
    
    }
}

public class TutorialStep5Sub1 : BaseTutorialSubStep
{
    CityMapPanel cityMap;

    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            this.mainStep.TutorialComplited();
            return;
        }
        cityMap.MoveToTarget(cityMap.HomeRect);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // The click only advances while the character is still dead. If the character has been
        // revived meanwhile, the click does nothing here and the step's poll finishes the step
        // instead.
        BaseTutorialSubStep.GetPanel().Init(cityMap.HomeRect.gameObject, ()=> 
        {
            CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

            bool isDead = character.IsDead();
            if (isDead)
            {
                cityMap.OnInventoryButtonClicked();
                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateA, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB1_TEXT));
    }
}

public class TutorialStep5Sub2 : BaseTutorialSubStep
{
    CharacterInventoryPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CharacterInventoryPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        panel.MoveToLastPage();

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        BaseTutorialSubStep.GetPanel().Init(panel.CorrectActorToSelect.gameObject, () =>
        {
            CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

            bool isDead = character.IsDead();
            if (isDead)
            {
                panel.CorrectActorToSelect.OnCharacterClick();
                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateB, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB2_TEXT));
    }
}

public class TutorialStep5Sub3 : BaseTutorialSubStep
{
    SelectCharacterPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectCharacterPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        // Registered as a close action so that closing this panel without using the guided button
        // sends the tutorial back to TutorialStep5Sub2.
        panel.AddCloseActions(new Action[] {RestartTutorialStep } );
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        BaseTutorialSubStep.GetPanel().Init(panel.ResurectButtonGo, () =>
        {
            // The close action is removed before acting, so the panel closing as part of the
            // resurrect flow does not trigger the restart.
            panel.RemoveCloseAction(RestartTutorialStep);
            CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

            bool isDead = character.IsDead();
            if (isDead)
            {
                panel.OnUseDeathTicketButtonClick();
                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateB, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB3_TEXT));
    }

    private void RestartTutorialStep()
    {
        MainController.Instance.StartCoroutine(RestartTutorInFewFrames());
    }

    /// <summary>
    /// Waits two frames, then reads the character. If it is alive, there is nothing to redo. If it
    /// is still dead, any tutorial panel is closed and GoToTutorialStep with TutorialStep5Sub2 is
    /// followed by SkipTutorialStep.
    /// </summary>
    IEnumerator RestartTutorInFewFrames()
    {
        yield return null;
        yield return null;
        CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

        bool isDead = character.IsDead();
        if (!isDead) yield break;

        TutorialPanel tutorialPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
        if (tutorialPanel != null) tutorialPanel.Close();
        mainStep.GoToTutorialStep(typeof(TutorialStep5Sub2));
        mainStep.SkipTutorialStep();
    }
}

public class TutorialStep5Sub4 : BaseTutorialSubStep
{
    SelectDeathTicketPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectDeathTicketPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        // The ticket button component is disabled and relabelled with the localized free text; the
        // resurrection itself is done by the tutorial panel's action.
        panel.TicketButton.enabled = false;
        panel.TicketButton.UpdateLabel(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB4_BUTTON_TEXT_FREE));
        panel.AddCloseActions(new Action[] { RestartTutorialStep});
        base.PrepareRequirements();

    }

    

    public override void ProcessSubStep()
    {
        BaseTutorialSubStep.GetPanel().Init(panel.TicketButton.gameObject, () =>
        {
            panel.RemoveCloseAction(RestartTutorialStep);
            CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

            bool isDead = character.IsDead();
            if (isDead)
            {
                // Resurrect is called on the panel's character model directly rather than through
                // the ticket button.
                panel.characterModel.Resurrect();
                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateB, true, text: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB4_TEXT));
    }

    private void RestartTutorialStep()
    {
       MainController.Instance.StartCoroutine(RestartTutorInFewFrames());
    }
   
    IEnumerator RestartTutorInFewFrames()
    {
        yield return null;
        yield return null;
        CharacterModel character = PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");

        bool isDead = character.IsDead();
        if (!isDead) yield break;

        TutorialPanel tutorialPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
        if (tutorialPanel != null) tutorialPanel.Close();
        mainStep.GoToTutorialStep(typeof(TutorialStep5Sub2));
        mainStep.SkipTutorialStep();
    }

    /// <summary>
    /// Sends the revived event, saves, and drops the step's state-change subscription before
    /// completing, so this resurrection does not also reach OnChracterBeenRevived through that
    /// event. The base completion is deferred to the end of the frame.
    /// </summary>
    public override void CompliteSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_revived");
        PlayerData.Instance.SaveAll();
        ((TutorialStep5)this.mainStep).UnassignToCharacterBeenRevived();
        MainController.Instance.StartCoroutine(CompliteInTime());
    }

    IEnumerator CompliteInTime()
    {
        yield return new WaitForEndOfFrame();
        base.CompliteSubStep();
    }
}
