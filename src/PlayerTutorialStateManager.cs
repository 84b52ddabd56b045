/*
 * Runs the squad-building part of a tutorial as a chain of sub-steps, each bound to one screen
 * panel that must already be open. Every PrepareRequirements fetches its panel with GetExistPanel.
 * If no panel is found, it logs an error and calls mainStep.TutorialComplited instead of
 * base.PrepareRequirements, so the sub-step goes no further. ProcessSubStep passes GetPanel().Init
 * a target object, a callback, an arrow position, a state, a flag, a number and localized text.
 * The sub-steps alternate between SelectSquadPanel, where a squad slot is picked, and
 * ActorSelectPanel, where a character card is chosen, then cover the squad bonus and the start
 * button.
 */
using UnityEngine;

/// <summary>
/// Slot-filling sub-step for the first squad slot; TutorialStep2Sub7, Sub9 and Sub11 repeat it for
/// the next slots.
/// </summary>
public class TutorialStep2Sub5 : BaseTutorialSubStep
{
    /// <summary>
    /// Set by PrepareRequirements and read later by ProcessSubStep and its callback; it stays null
    /// when the lookup fails.
    /// </summary>
    SelectSquadPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();

        // A missing panel ends the owning step through mainStep.TutorialComplited, and the return
        // skips base.PrepareRequirements, which otherwise runs only once panel has been set.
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
        // The callback first asks the panel to fill slot index 0 with ActorRarity.Basic and only
        // then calls CompliteSubStep, so the squad change is made before control moves on.
        GetPanel().Init(panel.Character1, () =>
        {
            panel.OnChangeSquadMemberTutorial(0, ActorRarity.Basic);
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB5_TEXT));
    }
}

/// <summary>
/// Card-choosing sub-step: highlights one character card on ActorSelectPanel and selects it in the
/// callback.
/// </summary>
public class TutorialStep2Sub6 : BaseTutorialSubStep
{
    ActorSelectPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();

        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ActorSelectPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // GetCorrectCharacter is called once, and the same object is both highlighted and clicked
        // in the callback; the argument is 1 here, 3 in TutorialStep2Sub8 and 1 again in Sub10 and
        // Sub12.
        var character = panel.GetCorrectCharacter(1);
        GetPanel().Init(character.gameObject, () =>
        {
            character.OnSelectCardClick();
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB6_TEXT));
    }
}

public class TutorialStep2Sub7 : BaseTutorialSubStep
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
        GetPanel().Init(panel.Character2, () =>
        {
            // Second slot: Character2 is highlighted and index 1 gets ActorRarity.LowKey.
            panel.OnChangeSquadMemberTutorial(1, ActorRarity.LowKey);
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB7_TEXT));
    }
}

public class TutorialStep2Sub8 : BaseTutorialSubStep
{
    ActorSelectPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();

        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ActorSelectPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // This is the only card sub-step that passes 3 to GetCorrectCharacter.
        var character = panel.GetCorrectCharacter(3);
        GetPanel().Init(character.gameObject, () =>
        {
            character.OnSelectCardClick();
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB8_TEXT));
    }
}

public class TutorialStep2Sub9 : BaseTutorialSubStep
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
        GetPanel().Init(panel.Character3, () =>
        {
            // Character3 pairs with index 2 and ActorRarity.Boujee; across these sub-steps
            // CharacterN always goes with index N-1.
            panel.OnChangeSquadMemberTutorial(2, ActorRarity.Boujee);
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB9_TEXT));
    }
}

public class TutorialStep2Sub10 : BaseTutorialSubStep
{
    ActorSelectPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();

        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ActorSelectPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        var character = panel.GetCorrectCharacter(1);
        GetPanel().Init(character.gameObject, () =>
        {
            character.OnSelectCardClick();
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB10_TEXT));
    }
}

public class TutorialStep2Sub11 : BaseTutorialSubStep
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
        GetPanel().Init(panel.Character4, () =>
        {
            // Last slot: Character4 is highlighted and index 3 gets ActorRarity.GOAT.
            panel.OnChangeSquadMemberTutorial(3, ActorRarity.GOAT);
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB11_TEXT));
    }
}

public class TutorialStep2Sub12 : BaseTutorialSubStep
{
    ActorSelectPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();

        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ActorSelectPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        var character = panel.GetCorrectCharacter(1);
        GetPanel().Init(character.gameObject, () =>
        {
            character.OnSelectCardClick();
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB12_TEXT));
    }
}

public class TutorialStep2Sub13 : BaseTutorialSubStep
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
        // CompliteSubStep is passed directly, so no panel method runs; this call also differs from
        // the slot sub-steps by passing StateB and false.
        GetPanel().Init(panel.SelectSquadBonus.gameObject, CompliteSubStep, ArrowPosition.Top,
        TutorialState.StateB, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB13_TEXT));
    }
}

public class TutorialStep2Sub14 : BaseTutorialSubStep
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
        GetPanel().Init(panel.SelectSquadBonus.gameObject, () =>
        {
            // Highlights the same bonus object as the previous sub-step, but here
            // OnSelectNewSquadBonusClick runs before completion.
            panel.SelectSquadBonus.OnSelectNewSquadBonusClick();
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB14_TEXT));
    }
}

public class TutorialStep2Sub15 : BaseTutorialSubStep
{
    SelectSquadBonusPanel panel;

    public override void PrepareRequirements()
    {
        // Looks up SelectSquadBonusPanel rather than SelectSquadPanel; if it is not open, the
        // owning step is ended as in the other sub-steps.
        panel = ScreenController.Instance.GetExistPanel<SelectSquadBonusPanel>();

        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadBonusPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // The event is sent each time ProcessSubStep runs, before the panel is shown.
        TutorialManager.CheckToSendTutorialEvent("tutorial_squad_filled");
        GetPanel().Init(panel.GetFirstBonus.gameObject, () =>
        {
            // GetFirstBonus is read again when the callback runs instead of being held in a local,
            // unlike the character in the card sub-steps.
            panel.GetFirstBonus.OnSquadBonusMatchClicked();
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB15_TEXT));
    }
}

public class TutorialStep2Sub16 : BaseTutorialSubStep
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
        // The callback only completes the sub-step and calls no method on panel.
        GetPanel().Init(panel.StartGameButtonGO, () =>
        {
            CompliteSubStep();
        }, ArrowPosition.Top,
        TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB16_TEXT));
    }
}
