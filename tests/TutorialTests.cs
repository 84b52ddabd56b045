/*
 * Plays the tutorials through the game's own panels and steps, reading private fields by
 * reflection to see the current sub-step and what its prompt wants. Visible, SubStep and Tap watch
 * and answer one prompt; TapThrough repeats Tap across a whole step, and Play adds the battle and
 * parcel actions a tap cannot do. StartAt writes the number of finished main steps under
 * "@@tutorial" before starting, and tests read that key back to check progress. NewProcess between
 * starts resets statics but keeps saved data, so a second start shows what the game resumes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests : GameTest
{
    private static TutorialPanel Panel()
    {
        // Reads ScreenController.Instance without a null check, so callers must have started the
        // game first.
        return ScreenController.Instance.GetExistPanel<TutorialPanel>();
    }

    private static bool Visible()
    {
        TutorialPanel panel = Panel();
        // A prompt counts as visible only once its private "revealed" flag is set, not merely when
        // the panel is shown, so Tap never answers a prompt still appearing.
        return panel != null && panel.IsShown && Field<bool>(panel, "revealed");
    }

    private static BaseTutorialSubStep SubStep()
    {
        BaseTutorialStep step = TutorialManager.Step;
        int index = Field<int>(step, "index");
        List<BaseTutorialSubStep> subs = Field<List<BaseTutorialSubStep>>(step, "SubSteps");
        // An index below zero or at or past the count gives null, so the type checks against it
        // just fail instead of throwing.
        return index >= 0 && index < subs.Count ? subs[index] : null;
    }

    /// <summary>The player waits for the prompt, then taps the highlighted control, or anywhere.</summary>
    private static void Tap()
    {
        // Allows 900 frames instead of the default 600, since a prompt may come only after other
        // screens settle.
        RunUntil(Visible, 900);
        TutorialPanel panel = Panel();
        // An active highlight frame means the prompt points at one control, so the tap must land
        // there; otherwise a tap anywhere answers it.
        if (Field<RectTransform>(panel, "highlightFrame").gameObject.activeSelf)
        {
            panel.OnHighlightTap();
        }
        else
        {
            panel.OnTap();
        }
        // Two frames let the step take the tap and move on before the next check.
        EngineLoop.Run(2);
    }

    /// <summary>Taps every prompt of the current step of type T, up to its last sub-step.</summary>
    private static void TapThrough<T>() where T : BaseTutorialStep
    {
        // The cap of 40 taps ends the loop even if the step never finishes by tapping.
        for (int i = 0; i < 40 && TutorialManager.Step is T; i++)
        {
            BaseTutorialStep step = TutorialManager.Step;
            // Worked out before the tap: with three sub-steps, index 2 is the last one.
            bool last = Field<int>(step, "index") == Field<List<BaseTutorialSubStep>>(step, "SubSteps").Count - 1;
            Tap();
            // If the step is still the same object after its last sub-step was tapped, it is
            // waiting for something other than a tap, so further taps would only wait out the
            // frame limit.
            if (last && TutorialManager.Step == step)
            {
                return;
            }
        }
    }

    private static void StartAt(int completedSteps)
    {
        // Saving a count of n resumes at step n + 1: StartAt(1) opens TutorialStep2 and StartAt(4)
        // opens TutorialStep5.
        PlayerPrefs.SetInt("@@tutorial", completedSteps);
        PlayerPrefs.Save();
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null);
    }

    /// <summary>
    /// The player's part in the scripted battle and the parcel reveal: swipes as arrow keys, and
    /// what only the engine does (the head touching the box's container or the portal, the
    /// duplicate animation reaching its state) as the engine calls it.
    /// </summary>
    private static void Play()
    {
        BaseTutorialSubStep sub = SubStep();
        // Sub-step 8 and sub-step 13 need the head to touch something; sub-step 13 only once the
        // battle's game mode object is active.
        if (sub is TutorialStep3Sub8 || (sub is TutorialStep3Sub13 && GameManager.Instance.GameMode.GameObject.activeSelf))
        {
            System.Type part = sub is TutorialStep3Sub8 ? typeof(TutorialContainerPowerUpActor) : typeof(FinishPortalActor);
            RunUntil(() => Object.FindObjectOfType(part) != null);
            // Calls the head's trigger handler with the part's collider, as the engine does on
            // contact.
            Touch(((Component)Object.FindObjectOfType(part)).GetComponent<Collider2D>());
        }
        else if (sub is TutorialStep4Sub3_3 && Panel() == null)
        {
            // With no tutorial prompt up, sub-step 3_3 waits for the duplicate panel, whose
            // animation must reach its state before the step continues.
            RunUntil(() => ScreenController.Instance.GetExistPanel<ActorDublicatePanel>() != null, 900);
            Animator animator = Field<Animator>(ScreenController.Instance.GetExistPanel<ActorDublicatePanel>(), "animator");
            // Enters the state callback directly with a default state info and layer 0.
            animator.GetBehaviour<StateCallbackAddDublicates>().OnStateEnter(animator, default(AnimatorStateInfo), 0);
        }
        RunUntil(Visible, 900);
        // In gesture mode the prompt asks for a swipe in gestureDirection rather than a tap.
        if (Field<bool>(Panel(), "gestureMode"))
        {
            Vector2 swipe = Field<Vector2>(Panel(), "gestureDirection");
            // Sideways is checked first, so (1, 1) gives RightArrow, (0, -1) gives DownArrow, and
            // a zero vector also falls through to DownArrow.
            Input.ReleaseKeyForTest(swipe.x > 0 ? KeyCode.RightArrow : swipe.x < 0 ? KeyCode.LeftArrow : swipe.y > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
            EngineLoop.Run(2);
        }
        else
        {
            Tap();
        }
    }

    private static void Touch(Collider2D part)
    {
        GameManager.Instance.GameMode.MainSnakeHead.OnTriggerEnter2D(part);
    }

    [Fact]
    public void FirstStartTeachesTheCityTheSquadTheScriptedBattleParcelsReviveAndUpgrade()
    {
        StartGame(0);
        // A fresh install opens the tutorial at its first prompt without any save being set up.
        RunUntil(() => ScreenController.Instance != null && Visible());
        Assert.IsType<TutorialStep1Sub1>(SubStep());
        TapThrough<TutorialStep1>();
        // Each finished main step raises "@@tutorial" by one: 1 after the city step, 2 after the
        // squad step.
        Assert.Equal(1, PlayerPrefs.GetInt("@@tutorial", 0));
        TapThrough<TutorialStep2>();
        Assert.Equal(2, PlayerPrefs.GetInt("@@tutorial", 0));
        // After the squad step the scripted battle uses these four characters in this order.
        Assert.Equal(new[] { "AARAV_BARISTA", "GAMER", "INTERN", "NURSE" }, MainController.Instance.gameModeSettings.ActorModelsToInit.Select(a => a.ID));

        // The scripted battle runs in its own scene; it waits there for sub-step 3 before input is
        // tried.
        RunUntil(() => SceneManager.GetActiveScene().name == "TutorialGameScene" && SubStep() is TutorialStep3Sub3, 900);
        TutorialGameMode mode = (TutorialGameMode)GameManager.Instance.GameMode;
        Assert.Empty(errors);
        HealthComponent box = mode.destructable.GetComponent<HealthComponent>();
        EngineLoop.Run(30);
        Vector3 start = mode.MainSnakeHead.transform.position;
        Input.ReleaseKeyForTest(KeyCode.LeftArrow);
        EngineLoop.Run(30);
        Assert.IsType<TutorialStep3Sub3>(SubStep());
        // A left arrow during sub-step 3, before the step asks for it, neither moves the head nor
        // advances the step.
        Assert.Equal(start, mode.MainSnakeHead.transform.position);
        // By the container sub-step the head has moved and the box's wanted health is at or below
        // zero.
        while (!(SubStep() is TutorialStep3Sub8))
        {
            Play();
        }
        Assert.NotEqual(start, mode.MainSnakeHead.transform.position);
        Assert.True(box.WantedHealtAmount <= 0);
        while (TutorialManager.Step is TutorialStep3)
        {
            Play();
        }
        // When step 3 ends, the game returns to the Main scene and the city map.
        RunUntil(() => SceneManager.GetActiveScene().name == "Main" && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null);
        Assert.Equal(3, PlayerPrefs.GetInt("@@tutorial", 0));
        PlayerDataModel data = PlayerData.Instance.DataModel;
        Assert.True(data.Characters.GetCharacterById("AARAV_BARISTA").IsDead());
        // The battle leaves the barista dead and two tutorial parcels to open.
        Assert.Equal(2, data.Parcels.Parcels.Where(parcel => parcel.ContainerName == "CONTAINER_TUTORIAL").Sum(parcel => parcel.count));

        // Both conditions are needed, since TutorialStep6 can be current before the saved count
        // reaches 6.
        while (!(TutorialManager.Step is TutorialStep6) || PlayerPrefs.GetInt("@@tutorial", 0) < 6)
        {
            Play();
        }
        Assert.Contains("SCIENTIST", data.Characters.Characters.Select(c => c.ID));
        Assert.DoesNotContain(data.Parcels.Parcels, parcel => parcel.ContainerName == "CONTAINER_TUTORIAL");
        CharacterModel barista = data.Characters.GetCharacterById("AARAV_BARISTA");
        Assert.False(barista.IsDead());
        Assert.Equal(1, barista.Level);
        Assert.Equal(3, data.Parcels.Parcels.Where(parcel => parcel.ContainerName == "CONTAINER_TUTORIAL_BONUS").Sum(parcel => parcel.count));
        // With the count at 6 daily rewards unlock, and five frames later no prompt is left open.
        Assert.True(TutorialManager.ReadyForDailyRewards());
        EngineLoop.Run(5);
        Assert.Null(Panel());
    }

    [Fact]
    public void AfterTheMainTutorialTheArenaTeachesNamingAndAFreeTournamentAndLowCoinsPointToTheStore()
    {
        // A save at 6 skips the main tutorial, so the city map opens with no prompt.
        StartAt(6);
        EngineLoop.Run(5);
        Assert.Null(Panel());
        PlayerDataModel data = PlayerData.Instance.DataModel;
        data.Characters.OpenCharacter("MasterOV_chef", false);
        CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        map.OnESportButtonClicked();
        ESportPanelNew arena = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
        // Entering the arena is what starts the arena tutorial.
        Assert.IsType<TutorialStepEsport>(TutorialManager.Step);
        Tap();
        Assert.IsType<TutorialStepEsportSub4>(SubStep());
        Tap();
        // The tap on sub-step 4 opens a name prompt on top; the name is typed into its private
        // field and confirmed.
        InputPopupPanel namePrompt = Assert.IsType<InputPopupPanel>(ScreenController.Instance.GetTop());
        Field<TMPro.TMP_InputField>(namePrompt, "inputFiled").text = "Player One";
        namePrompt.OnOk();
        RunUntil(() => SubStep() is TutorialStepEsportSub5);
        Tap();

        ESportTabElement tab = arena.SelectedESportTab;
        // Fills each of the four squad slots with the card GetCorrectCharacter(1) returns.
        for (int slot = 0; slot < 4; slot++)
        {
            tab.OnChangeSquadMember(slot);
            ScreenController.Instance.GetExistPanel<ActorSelectPanel>().GetCorrectCharacter(1).OnSelectCardClick();
        }
        EngineLoop.Run(2);
        Assert.IsType<TutorialStepEsport2>(TutorialManager.Step);
        // A full squad starts the arena's second step and records "@@tutorialStep2" as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("@@tutorialStep2", 0));
        Cash before = data.Cash;
        int tickets = data.Tickets.GetTicketsCount(TicketType.ESport_1);
        TapThrough<TutorialStepEsport2>();
        Assert.Equal("Player One", PlayerData.Instance.AccountManager.DisplayName);
        // The free tournament pays 135 coins, 6 gems, one ESport_1 ticket and a CONTAINER_1
        // parcel, and leaves the tab back in setup.
        Assert.Equal(before.Coins + 135, data.Cash.Coins);
        Assert.Equal(before.Gems + 6, data.Cash.Gems);
        Assert.Equal(tickets + 1, data.Tickets.GetTicketsCount(TicketType.ESport_1));
        Assert.Contains(data.Parcels.Parcels, parcel => parcel.ContainerName == "CONTAINER_1");
        Assert.Equal(EsportState.SetupEsport, tab.State);

        ScreenController.Instance.GetExistPanel<ESportRewardPanel>().OnCollectButton();
        // Removes all but 20 coins: with 500 coins, 480 go and 20 remain, low enough for the store
        // tip.
        data.RemoveCash(new Cash(data.Cash.Coins - 20, 0));
        arena.OnClickBackButton();
        // Leaving the arena with so few coins starts the store tutorial.
        Assert.IsType<TutorialStepStore>(TutorialManager.Step);
        Tap();
        RunUntil(Visible);
        // The second store prompt points at the city map's store button.
        Assert.Same(map.StoreRect, Field<RectTransform>(Panel(), "target"));
        Tap();
        Assert.Null(Panel());
        // The store tutorial records "@@tutorialStore" as 1 once it ends.
        Assert.Equal(1, PlayerPrefs.GetInt("@@tutorialStore", 0));
    }

    [Fact]
    public void APromptIgnoresEarlyTapsAndTapsBesideItsControlAndARestartRepeatsTheUnfinishedStep()
    {
        StartAt(1);
        RunUntil(Visible);
        Assert.IsType<TutorialStep2Sub1>(SubStep());
        // A plain OnTap just after the first prompt appears leaves the sub-step where it was.
        Panel().OnTap();
        EngineLoop.Run(2);
        Assert.IsType<TutorialStep2Sub1>(SubStep());
        Tap();
        Assert.NotNull(ScreenController.Instance.GetExistPanel<RollPanel>());
        Tap();
        Tap();
        Assert.IsType<TutorialStep2Sub3_1>(SubStep());
        // A highlight tap two frames after the previous tap, before Visible is waited for, is also
        // ignored.
        Panel().OnHighlightTap();
        EngineLoop.Run(2);
        Assert.IsType<TutorialStep2Sub3_1>(SubStep());

        // The count only rises when a whole step ends, so the restart opens step 2 again at its
        // first sub-step, with daily rewards still locked.
        NewProcess();
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && Visible());
        Assert.IsType<TutorialStep2>(TutorialManager.Step);
        Assert.IsType<TutorialStep2Sub1>(SubStep());
        Assert.False(TutorialManager.ReadyForDailyRewards());
    }

    [Fact]
    public void StepsWithNothingToTeachEndAtOnceAndTheLastOneUnlocksDailyRewards()
    {
        StartAt(6);
        PlayerDataModel data = PlayerData.Instance.DataModel;
        // With no tutorial parcels and the intern already upgraded, the later steps have nothing
        // left to teach.
        data.Parcels.RemoveAll("CONTAINER_TUTORIAL");
        CharacterModel intern = data.Characters.GetCharacterById("INTERN");
        // Adds exactly the number of duplicates the intern's upgrade requires, so UpgradeCharacter
        // succeeds.
        for (int i = 0; i < intern.SettingsActorModel.DuplicatesAmountRequired; i++)
        {
            intern.AddCharacter();
        }
        Assert.True(intern.UpgradeCharacter());
        // The save lets the next process load this state.
        PlayerData.Instance.SaveAll();
        EngineLoop.Run(5);

        NewProcess();
        // Resuming after step 3, steps 4 to 6 end without a prompt and the count jumps to 6.
        StartAt(3);
        EngineLoop.Run(5);
        Assert.Null(Panel());
        Assert.Equal(6, PlayerPrefs.GetInt("@@tutorial", 0));
        Assert.True(TutorialManager.ReadyForDailyRewards());
    }

    [Fact]
    public void TheReviveStepRevivesTheFallenBaristaForFreeAndHandsOnToTheUpgradeStep()
    {
        StartAt(6);
        // Kills the barista under a finished tutorial and saves, so that a restart at 4 meets the
        // revive step with a fallen barista.
        PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA").DieInBattle();
        PlayerData.Instance.SaveAll();
        EngineLoop.Run(5);

        NewProcess();
        StartAt(4);
        PlayerDataModel data = PlayerData.Instance.DataModel;
        // Cash and tickets are noted to show that the revival costs nothing.
        Cash cash = data.Cash;
        int tickets = data.Tickets.GetTicketsCount(TicketType.ESport_1);
        RunUntil(Visible);
        Assert.IsType<TutorialStep5Sub1>(SubStep());
        TapThrough<TutorialStep5>();

        Assert.False(data.Characters.GetCharacterById("AARAV_BARISTA").IsDead());
        Assert.Equal(cash.Coins, data.Cash.Coins);
        Assert.Equal(cash.Gems, data.Cash.Gems);
        Assert.Equal(tickets, data.Tickets.GetTicketsCount(TicketType.ESport_1));
        Assert.Equal(5, PlayerPrefs.GetInt("@@tutorial", 0));
        // Step 5 records its own revived flag besides raising the count to 5, then hands on to
        // TutorialStep6.
        Assert.Equal(1, PlayerPrefs.GetInt(TutorialManager.tutorial_revived, 0));
        Assert.IsType<TutorialStep6>(TutorialManager.Step);
        NewProcess();
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null);
        // After another restart the barista is still alive, so the revival was saved.
        Assert.False(PlayerData.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA").IsDead());
    }

    [Fact]
    public void ArenaAndStoreTutorialsStartOnlyForTheirPlayersAndOnlyOnce()
    {
        StartAt(6);
        EngineLoop.Run(5);
        PlayerData.Instance.DataModel.Characters.GetCharacterById("NURSE").DieInBattle();
        // The arena check reports true, yet no tutorial prompt is open right after; with coins not
        // low, the store check is false.
        Assert.True(TutorialManager.CheckToStartESportTutorial());
        Assert.Null(Panel());
        Assert.False(TutorialManager.CheckToStartStoreTutorial());

        PlayerData.Instance.AccountManager.DisplayName = "Player One";
        // Once a display name is set, the first arena check turns false and the second arena check
        // turns true.
        Assert.False(TutorialManager.CheckToStartESportTutorial());
        Assert.True(TutorialManager.CheckToStartESportStep2Tutorial());
        Assert.False(TutorialManager.CheckToStartStoreTutorial());
        PlayerData.Instance.DataModel.RemoveCash(new Cash(PlayerData.Instance.DataModel.Cash.Coins - 20, 0));
        // Dropping to 20 coins makes the store check true.
        Assert.True(TutorialManager.CheckToStartStoreTutorial());

        NewProcess();
        StartAt(6);
        // After a restart, both the second arena check and the store check report false again.
        Assert.False(TutorialManager.CheckToStartESportStep2Tutorial());
        Assert.False(TutorialManager.CheckToStartStoreTutorial());
    }
}
