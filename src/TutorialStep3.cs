/*
 * Drives the closing part of a scripted battle tutorial and its return to the main map. Each
 * sub-step manipulates the TutorialGameMode held by GameManager.Instance, then shows the shared
 * tutorial panel, whose action calls CompliteSubStep to hand control to the next sub-step. Timed
 * sequences run as coroutines on MainController.Instance. The last sub-step waits on GameManager's
 * static OnGameFinished and OnMainMapLevelLoaded events and unsubscribes from each when it fires.
 */
using System.Collections;
using UnityEngine;

public class TutorialStep3Sub10 : BaseTutorialSubStep
{
    BattlePanel panel;

    public override void ProcessSubStep()
    {
        panel = ScreenController.Instance.GetExistPanel<BattlePanel>();
        // Without the battle panel there is nothing for the arrow to point at, so the whole step
        // is ended instead of waiting.
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }
        
        MainController.Instance.StartCoroutine(WaitToStop());
    }

    /// <summary>
    /// Scripted kill of the first enemy. Attacks come back at once; one second later movement
    /// returns together with a forced hit from the snake head. After another half second the enemy
    /// is removed directly, so its death does not depend on the hit's damage. Movement is frozen
    /// again before the panel points at the battle panel's ObjectileGO.
    /// </summary>
    IEnumerator WaitToStop()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).RestoreAttacks();
        yield return new WaitForSeconds(1);
        ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
        GameManager.Instance.GameMode.MainSnakeHead.attackableComponent.Attack(((TutorialGameMode)GameManager.Instance.GameMode).firstEnemy.damagableComponent);
        yield return new WaitForSeconds(0.5f);
        ((TutorialGameMode)GameManager.Instance.GameMode).firstEnemy.DestroyThis(DeadReason.Cheat);
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_ENEMIES, 1, 2);
        ((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();
        BaseTutorialSubStep.GetPanel().Init(panel.ObjectileGO, CompliteSubStep, ArrowPosition.Top, TutorialState.StateB, false, text:LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB10_TEXT));
    }
}



public class TutorialStep3Sub11 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).SpawnSecondEnemy();
        MainController.Instance.StartCoroutine(WaitToStop());
    }

    /// <summary>
    /// The second enemy strikes the snake head during a half-second window of movement. Movement
    /// then stops, and one second later the head hits back. Unlike the first enemy, this one is not
    /// destroyed here, and the objective counter moves to 2 of 2.
    /// </summary>
    IEnumerator WaitToStop()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
        ((TutorialGameMode)GameManager.Instance.GameMode).secondEnemy.attackableComponent.Attack(GameManager.Instance.GameMode.MainSnakeHead.damagableComponent);
        yield return new WaitForSeconds(0.5f);
        ((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();


        yield return new WaitForSeconds(1);
        GameManager.Instance.GameMode.MainSnakeHead.attackableComponent.Attack(((TutorialGameMode)GameManager.Instance.GameMode).secondEnemy.damagableComponent);

        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_ENEMIES, 2, 2);
        BaseTutorialSubStep.GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB11_TEXT), CompliteSubStep, TutorialState.StateB);
    }
}


public class TutorialStep3Sub12 : BaseTutorialSubStep
{
    public override void PrepareRequirements()
    {
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_EXIT_THROUGH_PORTAL);
        ((TutorialGameMode)GameManager.Instance.GameMode).SpawnPortal();
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        
        BaseTutorialSubStep.GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB12_TEXT), GoToPortal, TutorialState.StateB);
    }

    private void GoToPortal()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
        // Movement is restored before completing so the player can steer to the portal spawned in
        // PrepareRequirements.
        CompliteSubStep();
    }

    
}



public class TutorialStep3Sub13 : BaseTutorialSubStep
{
    EndGameplayPanel panel;

    public override void ProcessSubStep()
    {
         GameManager.OnGameFinished += OnGameFinished;
    }

    void OnGameFinished()
    {
        // Unsubscribing first makes this a one-shot handler, so a later game finish does not rerun
        // the sub-step.
        GameManager.OnGameFinished -= OnGameFinished;
        panel = ScreenController.Instance.GetExistPanel<EndGameplayPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");
            this.mainStep.TutorialComplited();
            return;
        }

        // Completion waits for the main map to load after the continue button's panel.Close runs,
        // not for the click itself.
        GameManager.OnMainMapLevelLoaded += CompliteStep;
        BaseTutorialSubStep.GetPanel().Init(panel.ContinueButton, panel.Close, ArrowPosition.Top, TutorialState.StateA, true, text:LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB13_TEXT));
    }

    void CompliteStep()
    {

        TutorialManager.CheckToSendTutorialEvent("tutorial_gameplay_ended");
        GameManager.OnMainMapLevelLoaded -= CompliteStep;
        base.CompliteSubStep();
    }
}
