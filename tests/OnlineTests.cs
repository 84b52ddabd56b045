using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
    private static CityMapPanel StartAtCityMap()
    {
        PlayerPrefs.SetInt("@@tutorial", 6);
        PlayerPrefs.SetInt("@@tutorialStep2", 1);
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null && AccountManager.UserLogedIn);
        EngineLoop.Run(5);
        return ScreenController.Instance.GetExistPanel<CityMapPanel>();
    }

    private static void EnterName(string name)
    {
        InputPopupPanel prompt = ScreenController.Instance.GetExistPanel<InputPopupPanel>();
        prompt.GetComponentsInChildren<TMPro.TMP_InputField>(true)[0].text = name;
        prompt.OnOk();
        EngineLoop.Run(3);
    }

    [Fact]
    public void Probe()
    {
        CityMapPanel map = StartAtCityMap();
        map.OnESportButtonClicked();
        EngineLoop.Run(2);
        EnterName("Gamer One");
        PlayerData.Instance.DataModel.Characters.OpenCharacter("MasterOV_chef");
        System.Console.WriteLine("NAME " + PlayerData.Instance.AccountManager.DisplayName);
        ESportPanelNew panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
        ESportTabElement tab = panel.SelectedESportTab;
        SelectCharacterCardItem[] slots = tab.GetComponentsInChildren<SelectCharacterCardItem>(true);
        System.Console.WriteLine("SLOTS " + slots.Length);
        for (int i = 0; i < 4; i++)
        {
            slots[i].OnClickSlotButton();
            EngineLoop.Run(1);
            ActorSelectPanel picker = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();
            picker.GetCorrectCharacter(1).OnSelectCardClick();
            EngineLoop.Run(1);
        }
        System.Console.WriteLine("TOP " + ScreenController.Instance.GetTop().GetType() + " state " + tab.State);
        tab.OnStartESportBattleClick();
        EngineLoop.Run(3);
        System.Console.WriteLine("TOP " + ScreenController.Instance.GetTop().GetType() + " state " + tab.State + " tickets " + PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1));
        tab.OnSpeedupButton();
        EngineLoop.Run(3);
        System.Console.WriteLine("TOP " + ScreenController.Instance.GetTop().GetType() + " state " + tab.State + " coins " + PlayerData.Instance.DataModel.Cash);
        ScreenController.Instance.GetExistPanel<ESportRewardPanel>().OnCollectButton();
        panel.OnLeaderboardClick();
        EngineLoop.Run(2);
        LeaderboardPanel lp = ScreenController.Instance.GetExistPanel<LeaderboardPanel>();
        lp.OnBasicTabActivated();
        LeaderboardTabView view = lp.GetComponentsInChildren<LeaderboardTabView>(true)[0];
        view.OnAllTimeTabActicatad();
        EngineLoop.Run(5);
        var rows = view.GetComponentsInChildren<LeaderboardItemView>(true);
        System.Console.WriteLine("ROWS " + rows.Length + " " + string.Join(",", rows.Where(r => r.GetModel != null).Select(r => r.GetModel.Name + ":" + r.GetModel.Score + ":" + r.GetModel.IsCurrentPlayer)));
    }
}
