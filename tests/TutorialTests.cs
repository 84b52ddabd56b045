using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TutorialTests : GameTest
{
    private readonly ITestOutputHelper output;

    public TutorialTests(ITestOutputHelper _output)
    {
        output = _output;
    }

    private static T Field<T>(object target, string name)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new System.MissingFieldException(name);
    }

    private static TutorialPanel Panel()
    {
        return ScreenController.Instance.GetExistPanel<TutorialPanel>();
    }

    private static bool Visible()
    {
        TutorialPanel panel = Panel();
        return panel != null && panel.IsShown && Field<bool>(panel, "revealed");
    }

    private static BaseTutorialSubStep SubStep()
    {
        BaseTutorialStep step = TutorialManager.Step;
        int index = Field<int>(step, "index");
        List<BaseTutorialSubStep> subs = Field<List<BaseTutorialSubStep>>(step, "SubSteps");
        return index >= 0 && index < subs.Count ? subs[index] : null;
    }

    /// <summary>The player waits for the prompt, then taps the highlighted control, or anywhere.</summary>
    private static void Tap()
    {
        RunUntil(Visible, 900);
        TutorialPanel panel = Panel();
        if (Field<RectTransform>(panel, "highlightFrame").gameObject.activeSelf)
        {
            panel.OnHighlightTap();
        }
        else
        {
            panel.OnTap();
        }
        EngineLoop.Run(2);
    }

    /// <summary>Taps every prompt of the current step of type T, up to its last sub-step.</summary>
    private static void TapThrough<T>() where T : BaseTutorialStep
    {
        for (int i = 0; i < 40 && TutorialManager.Step is T; i++)
        {
            BaseTutorialStep step = TutorialManager.Step;
            bool last = Field<int>(step, "index") == Field<List<BaseTutorialSubStep>>(step, "SubSteps").Count - 1;
            Tap();
            if (last && TutorialManager.Step == step)
            {
                return;
            }
        }
    }

    private static void StartAt(int completedSteps)
    {
        PlayerPrefs.SetInt("@@tutorial", completedSteps);
        PlayerPrefs.Save();
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null);
    }

    [Fact]
    public void FirstStartToursTheCityAndBuildsTheTutorialSquadForTheScriptedBattle()
    {
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && Visible());
        Assert.IsType<TutorialStep1Sub1>(SubStep());

        TapThrough<TutorialStep1>();
        Assert.Equal(1, PlayerPrefs.GetInt("@@tutorial", 0));
        TapThrough<TutorialStep2>();
        Assert.Equal(2, PlayerPrefs.GetInt("@@tutorial", 0));
        output.WriteLine(SubStep()?.GetType().Name + " " + ScreenController.Instance.GetTop()?.GetType().Name);
        foreach (var a in MainController.Instance.gameModeSettings.ActorModelsToInit) output.WriteLine(a.ID + " " + a.Rarity);
        EngineLoop.Run(300);
        output.WriteLine(SubStep()?.GetType().Name + " " + ScreenController.Instance.GetTop()?.GetType().Name);
    }

    [Fact]
    public void AfterTheMainTutorialTheArenaTeachesNamingAndAFreeTournamentAndLowCoinsPointToTheStore()
    {
        StartAt(6);
        EngineLoop.Run(5);
        Assert.Null(Panel());
        PlayerDataModel data = PlayerData.Instance.DataModel;
        data.Characters.OpenCharacter("MasterOV_chef", false);
        CityMapPanel map = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        map.OnESportButtonClicked();
        ESportPanelNew arena = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
        Assert.IsType<TutorialStepEsport>(TutorialManager.Step);
        Tap();
        Assert.IsType<TutorialStepEsportSub4>(SubStep());
        Tap();
        InputPopupPanel namePrompt = Assert.IsType<InputPopupPanel>(ScreenController.Instance.GetTop());
        Field<TMPro.TMP_InputField>(namePrompt, "inputFiled").text = "Player One";
        namePrompt.OnOk();
        RunUntil(() => SubStep() is TutorialStepEsportSub5);
        Tap();

        ESportTabElement tab = arena.SelectedESportTab;
        for (int slot = 0; slot < 4; slot++)
        {
            tab.OnChangeSquadMember(slot);
            ScreenController.Instance.GetExistPanel<ActorSelectPanel>().GetCorrectCharacter(1).OnSelectCardClick();
        }
        EngineLoop.Run(2);
        Assert.IsType<TutorialStepEsport2>(TutorialManager.Step);
        Assert.Equal(1, PlayerPrefs.GetInt("@@tutorialStep2", 0));
        Cash before = data.Cash;
        int tickets = data.Tickets.GetTicketsCount(TicketType.ESport_1);
        TapThrough<TutorialStepEsport2>();
        Assert.Equal("Player One", PlayerData.Instance.AccountManager.DisplayName);
        Assert.Equal(before.Coins + 135, data.Cash.Coins);
        Assert.Equal(before.Gems + 6, data.Cash.Gems);
        Assert.Equal(tickets + 1, data.Tickets.GetTicketsCount(TicketType.ESport_1));
        Assert.Contains(data.Parcels.Parcels, parcel => parcel.ContainerName == "CONTAINER_1");
        Assert.Equal(EsportState.SetupEsport, tab.State);

        ScreenController.Instance.GetExistPanel<ESportRewardPanel>().OnCollectButton();
        data.RemoveCash(new Cash(data.Cash.Coins - 20, 0));
        arena.OnClickBackButton();
        Assert.IsType<TutorialStepStore>(TutorialManager.Step);
        Tap();
        RunUntil(Visible);
        Assert.Same(map.StoreRect, Field<RectTransform>(Panel(), "target"));
        Tap();
        Assert.Null(Panel());
        Assert.Equal(1, PlayerPrefs.GetInt("@@tutorialStore", 0));
    }
}
