/*
 * Defines the third tutorial step and the sub-steps that run its first battle. Reused squad and
 * roll sub-steps lead into a tutorial battle, and then the snake moves in short timed bursts
 * between swipe prompts. TutorialStep3 fixes the run order in its SubSteps list, and its
 * TutorialComplited starts TutorialStep4. Most sub-steps cast GameManager.Instance.GameMode to
 * TutorialGameMode and switch its snake movement and attacks. Gesture sub-steps restore movement
 * on the expected swipe, and SnakeMovement stops it again after a set time. Waiting is done either
 * with coroutines hosted on MainController.Instance or with event handlers that unsubscribe
 * themselves before completing.
 */
using System.Collections;
using UnityEngine;

public class TutorialStep3 : BaseTutorialStep
{
    /// <summary>
    /// The list order is the run order; each SnakeMovement sits after a sub-step that restores
    /// movement, so every burst ends with the snake stopped before the next prompt.
    /// </summary>
    public TutorialStep3()
    {
        //skip top panel
        SubSteps.Add(new TutorialStep3Sub0());
        //squad
        SubSteps.Add(new TutorialStep2Sub1());
        //roll panel
        SubSteps.Add(new TutorialStep2Sub3());
        SubSteps.Add(new TutorialStep2bSub4());
        //last squad info
        SubSteps.Add(new TutorialStep2Sub16());
        // Also the jump target of TutorialStep3Sub0 when SelectSquadPanel is already on top, so
        // moving or renaming this class changes that skip.
        SubSteps.Add(new TutorialStep3Sub1());
        SubSteps.Add(new TutorialStep3Sub2());

        SubSteps.Add(new TutorialStep3Sub3());
        // Wait times in seconds run 1, 1.1, 0.7, 1.3, 1.1, 0.85; each is how long the snake moves
        // after the preceding sub-step restores movement, before it is stopped.
        SubSteps.Add(new SnakeMovement(1));
        SubSteps.Add(new TutorialStep3Sub5());
        SubSteps.Add(new SnakeMovement(1.1f));
        SubSteps.Add(new TutorialStep3Sub7());

        SubSteps.Add(new SnakeMovement(0.7f));
        SubSteps.Add(new TutorialStep3Sub7A());
        SubSteps.Add(new SnakeMovement(1.3f));
        SubSteps.Add(new TutorialStep3Sub7B());
        SubSteps.Add(new SnakeMovement(1.1f));
        SubSteps.Add(new TutorialStep3Sub7C());
        SubSteps.Add(new SnakeMovement(0.85f));
        // No SnakeMovement follows this swipe, so the snake keeps moving until TutorialStep3Sub8
        // stops it on the first collected container.
        SubSteps.Add(new TutorialStep3Sub7D());

        //start boxes
        SubSteps.Add(new TutorialStep3Sub8());

        SubSteps.Add(new TutorialStep3Sub9());
        SubSteps.Add(new TutorialStep3Sub10());

        SubSteps.Add(new TutorialStep3Sub11());

        SubSteps.Add(new TutorialStep3Sub12());

        SubSteps.Add(new TutorialStep3Sub13());
    }

    /// <summary>
    /// Base runs first, then TutorialStep4 is started; when mainStep is this step, a sub-step
    /// ending it early through mainStep.TutorialComplited also leads into TutorialStep4.
    /// </summary>
    public override void TutorialComplited()
    {
        base.TutorialComplited();
        TutorialManager.StartTutorial(new TutorialStep4());
    }
}

public class TutorialStep3Sub0 : BaseTutorialSubStep
{
    public override void PrepareRequirements()
    {
        // GetType() is compared for exact equality, so a subclass of SelectSquadPanel on top does
        // not trigger the skip.
        if (ScreenController.Instance.GetTop().GetType() == typeof(SelectSquadPanel))
        {
            // Jumps ahead to TutorialStep3Sub1 and skips, returning without
            // base.PrepareRequirements, so this sub-step's description is not shown.
            mainStep.GoToTutorialStep(typeof(TutorialStep3Sub1));
            mainStep.SkipTutorialStep();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2b_SUB1_DESCRIPTION), CompliteSubStep, TutorialState.StateA);
    }
}

public class TutorialStep2bSub4 : BaseTutorialSubStep
{
    RollPanel panel;
    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<RollPanel>();

        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No RollPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        // The tutorial roll is started and every character in PlayerData is resurrected before
        // base.PrepareRequirements; an empty character list just skips the loop.
        panel.StartTutorialRoll();

        foreach (var character in PlayerData.Instance.DataModel.Characters.Characters)
        {
            character.Resurrect();
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // Passes 5f where the squad sub-steps pass 0.2f; the callback calls
        // OnSelectSquadButtonClick before completing.
        GetPanel().Init(panel.SelectSquadButton, () =>
            {
                panel.OnSelectSquadButtonClick();
                CompliteSubStep();
            }, ArrowPosition.Top, TutorialState.StateB, true, 5f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB4_TEXT));
    }
}

public class TutorialStep3Sub1 : BaseTutorialSubStep
{
    SelectSquadPanel panel;
    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();

        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // Subscribing before StartTutorialBattle means an OnGameStarted raised during that call is
        // not missed.
        GameManager.OnGameStarted += OnGameStarted;
        panel.StartTutorialBattle();

        var battlePanel = ScreenController.Instance.GetExistPanel<BattlePanel>();
        if (battlePanel != null)
        {
            // The settings button is hidden only if a BattlePanel already exists at this point;
            // otherwise nothing is hidden.
            battlePanel.SettingsButto.SetActive(false);
        }
    }

    private void OnGameStarted()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_gameplay_started");
        // Unsubscribes before completing, so only the first game start after ProcessSubStep
        // completes this sub-step.
        GameManager.OnGameStarted -= OnGameStarted;
        CompliteSubStep();
    }
}

public class TutorialStep3Sub2 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        // StopAttacks runs right away while the snake keeps moving; 1.5 s later the coroutine
        // stops movement too and completes. If MainController.Instance is disabled or destroyed
        // first, Unity stops the coroutine and the sub-step never completes.
        MainController.Instance.StartCoroutine(WaitToShowPopup());
        ((TutorialGameMode)GameManager.Instance.GameMode).StopAttacks();
    }

    IEnumerator WaitToShowPopup()
    {
        yield return new WaitForSeconds(1.5f);
        ((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();
        CompliteSubStep();
    }
}

public class TutorialStep3Sub3 : BaseTutorialSubStep
{
    /// <summary>
    /// Kept so the input handler can close the same panel it opened.
    /// </summary>
    TutorialPanel panel;
    public override void ProcessSubStep()
    {
        panel = GetPanel();

        panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB3_TEXT),
                                TutorialState.StateB, Vector2.right);

        // Only a Right direction finishes; other directions are ignored and the handler stays
        // subscribed.
        InputManager.Instance.MovementTraked += OnMovementTraked;
    }

    private void OnMovementTraked(InputMovementDirection direction)
    {
        if (direction == InputMovementDirection.Right)
        {
            // Unsubscribing first keeps a later swipe from completing again; movement is restored
            // before the direction is forwarded, so MainSnake receives the same swipe that ended
            // the prompt.
            InputManager.Instance.MovementTraked -= OnMovementTraked;

            ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
            ((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

            panel.Close();

            CompliteSubStep();
        }
    }
}


public class SnakeMovement : BaseTutorialSubStep
{
    /// <summary>
    /// Seconds to wait before stopping snake movement, fixed per instance by the constructor.
    /// </summary>
    readonly float timerSec;

    public SnakeMovement(float time)
    {
        timerSec = time;
    }

    public override void ProcessSubStep()
    {
        // Movement is already running when this starts, restored by the preceding sub-step; this
        // only schedules the stop.
        MainController.Instance.StartCoroutine(WaitToStop());
    }

    IEnumerator WaitToStop()
    {
        // The (TutorialGameMode) cast throws InvalidCastException if the current GameMode is
        // another type, and the sub-step then does not complete.
        yield return new WaitForSeconds(timerSec);
        ((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();

        CompliteSubStep();
    }
}

public class TutorialStep3Sub5 : BaseTutorialSubStep
{
    TutorialPanel panel;
    public override void ProcessSubStep()
    {
        panel = GetPanel();

        panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB5_TEXT),
                                TutorialState.StateB, Vector2.down);

        // Same pattern as TutorialStep3Sub3, but completes only on Down, matching the Vector2.down
        // gesture.
        InputManager.Instance.MovementTraked += OnMovementTraked;
    }

    private void OnMovementTraked(InputMovementDirection direction)
    {
        if (direction == InputMovementDirection.Down)
        {
            InputManager.Instance.MovementTraked -= OnMovementTraked;

            ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
            ((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

            panel.Close();

            CompliteSubStep();
        }
    }
}

public class TutorialStep3Sub7 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        // The attack on the TutorialGameMode destructable starts immediately, while the snake is
        // still stopped by the preceding SnakeMovement.
        GameManager.Instance.GameMode.MainSnakeHead.attackableComponent.Attack(((TutorialGameMode)GameManager.Instance.GameMode).destructable);
        MainController.Instance.StartCoroutine(WaitMessage());
    }

    IEnumerator WaitMessage()
    {
        // One second passes before the message; movement stays stopped until its callback runs.
        yield return new WaitForSeconds(1);
        GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB7_TEXT), OnMessageShowed, TutorialState.StateB);
    }

    /// <summary>
    /// Message callback: restores movement and completes; the following SnakeMovement(0.7f) stops
    /// it again.
    /// </summary>
    void OnMessageShowed()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
        CompliteSubStep();
    }
}

public class TutorialStep3Sub7A : BaseTutorialSubStep
{
    TutorialPanel panel;

    public override void ProcessSubStep()
    {
        panel = GetPanel();

        panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB7A_TEXT),
                                TutorialState.StateB, Vector2.right);

        // Waits for Right, matching the Vector2.right gesture; the next SnakeMovement runs 1.3 s.
        InputManager.Instance.MovementTraked += OnMovementTraked;
    }

    private void OnMovementTraked(InputMovementDirection direction)
    {
        if (direction == InputMovementDirection.Right)
        {
            InputManager.Instance.MovementTraked -= OnMovementTraked;

            ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
            ((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

            panel.Close();

            CompliteSubStep();
        }
    }
}

public class TutorialStep3Sub7B : BaseTutorialSubStep
{
    TutorialPanel panel;

    public override void ProcessSubStep()
    {
        panel = GetPanel();

        panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB7B_TEXT),
                                TutorialState.StateB, Vector2.up);

        // Waits for Up, matching Vector2.up; the next SnakeMovement runs 1.1 s.
        InputManager.Instance.MovementTraked += OnMovementTraked;
    }

    private void OnMovementTraked(InputMovementDirection direction)
    {
        if (direction == InputMovementDirection.Up)
        {
            InputManager.Instance.MovementTraked -= OnMovementTraked;

            ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
            ((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

            panel.Close();

            CompliteSubStep();
        }
    }
}

public class TutorialStep3Sub7C : BaseTutorialSubStep
{
    TutorialPanel panel;

    public override void ProcessSubStep()
    {
        panel = GetPanel();

        panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB7C_TEXT),
                                TutorialState.StateB, Vector2.left);

        // Waits for Left, matching Vector2.left; the next SnakeMovement runs 0.85 s.
        InputManager.Instance.MovementTraked += OnMovementTraked;
    }

    private void OnMovementTraked(InputMovementDirection direction)
    {
        if (direction == InputMovementDirection.Left)
        {
            InputManager.Instance.MovementTraked -= OnMovementTraked;

            ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
            ((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

            panel.Close();

            CompliteSubStep();
        }
    }
}

public class TutorialStep3Sub7D : BaseTutorialSubStep
{
    TutorialPanel panel;

    public override void ProcessSubStep()
    {
        panel = GetPanel();

        panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB7D_TEXT),
                                TutorialState.StateB, Vector2.down);

        // Waits for Down; no timed stop follows, so movement continues into TutorialStep3Sub8.
        InputManager.Instance.MovementTraked += OnMovementTraked;
    }

    private void OnMovementTraked(InputMovementDirection direction)
    {
        if (direction == InputMovementDirection.Down)
        {
            InputManager.Instance.MovementTraked -= OnMovementTraked;

            ((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
            ((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

            panel.Close();

            CompliteSubStep();
        }
    }
}

public class TutorialStep3Sub8 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).containerCollected += ContainerCollected;
    }

    /// <summary>
    /// Handles only the first collected container, since it unsubscribes itself; movement and
    /// attacks both stop before the description is shown, and completion waits for the panel
    /// callback.
    /// </summary>
    private void ContainerCollected()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).containerCollected -= ContainerCollected;
        ((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();
        ((TutorialGameMode)GameManager.Instance.GameMode).StopAttacks();
        GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB8_DESCRIPTION), CompliteSubStep, TutorialState.StateA);
    }
}

public class TutorialStep3Sub9 : BaseTutorialSubStep //spawn 1st enemy
{
    /// <summary>
    /// The first enemy is spawned here, before base and before ProcessSubStep shows its text, so
    /// spawning always happens before the message.
    /// </summary>
    public override void PrepareRequirements()
    {
        ((TutorialGameMode)GameManager.Instance.GameMode).SpawnFirstEnemy(); 
        base.PrepareRequirements();
    }
    public override void ProcessSubStep()
    {
        // Completion waits for the panel callback; movement and attacks stay stopped as
        // TutorialStep3Sub8 left them.
        GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB9_TEXT), CompliteSubStep, TutorialState.StateB);
    }
}
