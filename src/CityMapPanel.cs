/*
 * Runs the city map screen. Its location buttons open other panels through ScreenController, and
 * most of them first force-hide the sub-inventory panel. Show centers the map on home the first
 * time in a run, checks the daily reward, subscribes to remote account loads, refreshes counters,
 * may start the store tutorial and resets scroll elasticity. Hide removes the subscription. A
 * finished daily reward check or a remote account load can start the ESport tutorial while the map
 * is still on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class CityMapPanel : BasePanel
{
    [SerializeField] ScrollRectEnsureVisible scrollRectEnsureVisible;

    [SerializeField] RectTransform mapCenterRectTransform;
    [SerializeField] RectTransform homeRectTransform;
    [SerializeField] public SubInventoryPanel subInventoryPanel;
    [SerializeField] public GameObject subInventoryPanelGO; 
    [SerializeField] RectTransform officeRectTransform;
    [SerializeField] RectTransform storeRectTransform;
    [SerializeField] RectTransform esportRectTransform;
    [SerializeField] RectTransform rssRectTransform;
    [SerializeField] RectTransform prisonRectTransform;
    [SerializeField] RectTransform expoRectTransform;
    [SerializeField] RectTransform mallRectTransform;
    [SerializeField] RectTransform musicFestRectTransform;

    public RectTransform StoreRect { get { return storeRectTransform; } }
    public RectTransform EsportRect { get { return esportRectTransform; } }
    public RectTransform OfficeRect { get { return officeRectTransform; } }
    public RectTransform HomeRect { get { return homeRectTransform; } }
    public RectTransform RSSTheatreRect { get { return rssRectTransform; } }
    public RectTransform PrisonRect { get { return prisonRectTransform; } }
    public RectTransform ExpoRect { get { return expoRectTransform; } }
    public RectTransform MallRect { get { return mallRectTransform; } }
    public RectTransform MusicFestRect { get { return musicFestRectTransform; } }

    protected override void Awake()
    {
        base.Awake();
        blockInputClose = true;
    }

    /// <summary>
    /// Static, so it is shared by every instance and survives a recreated panel. Only the first
    /// Show in an app run scrolls to home.
    /// </summary>
    static bool firstOpen = false;

    void FirstOpen()
    {
        if (!firstOpen)
        {
            firstOpen = true;
            MoveToTarget(homeRectTransform);
        }
    }

    public override void Show()
    {
        base.Show();
        subInventoryPanel.ForceHidePanel();

        FirstOpen();

        DailyReward.CheckDailyReward(OnCheckDailyRewardComplete);

        // Added on each Show and removed in Hide, so Show and Hide must alternate; a second Show
        // without a Hide would add the handler twice.
        AccountManager.OnLoadRemoteAccount += OnLoadRemoteAccount;
        UpdateCounters();
        TutorialManager.CheckToStartStoreTutorial();

        // Coroutines cannot start on an inactive GameObject, so the scroll reset is skipped when
        // the panel is not active in the hierarchy.
        if (gameObject.activeInHierarchy)
            StartCoroutine(ResetSroll());
    }

    void OnCheckDailyRewardComplete()
    {
        // The reward check completes through a callback, so the map may no longer be the top panel
        // when it arrives.
        BasePanel topPanel = ScreenController.Instance.GetTop();

        // The ESport tutorial check needs the map on top, four basic characters, and at least one
        // counted reward day.
        if (topPanel is CityMapPanel && PlayerData.Instance.DataModel.Characters.Has4BasicCharacters() && PlayerData.Instance.DataModel.DailyRewardModel.RewardDayCounter >= 1)
        {
            TutorialManager.CheckToStartESportTutorial();
            
        }
    }

    public void UpdateCounters()
    {
        subInventoryPanel.UpdateCounters();
    }

    public override void Hide()
    {
        base.Hide();

        AccountManager.OnLoadRemoteAccount -= OnLoadRemoteAccount;
    }

    void OnLoadRemoteAccount()
    {
        // Reloaded account data can change the reward state and the counters, so both are checked
        // again.
        DailyReward.CheckDailyReward(OnCheckDailyRewardComplete);

        if (subInventoryPanel!= null)
        {
            subInventoryPanel.UpdateCounters();
        }
    }

    /// <summary>
    /// A null target is ignored. Otherwise the scroll centers on it through the delayed call, with
    /// false as the second argument.
    /// </summary>
    public void MoveToTarget(RectTransform targerRectTransform)
    {
        if (targerRectTransform == null)
            return;

        scrollRectEnsureVisible.CenterOnTargerDelay(targerRectTransform, false);
    }

    public void OnSettingsButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<SettingsMenuPanel>(false);
    }

    public void OnSelectSquadButtonClicked(string levelName)
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        // Matches the setup Name exactly against the button's string. A missing name shows a popup
        // naming it and opens nothing.
        LevelSetup ls = MainController.Instance.LevelSetups.Find(setup => { return setup.Name.Equals(levelName); });
        if (ls == null)
        {
            MainController.ShowConfirmPopup("bad level setup", "no such level seting in settings " + levelName);
            return;
        }
        // Shows RollPanel with true as Show's argument, unlike the settings call above, and passes
        // it the found setup.
        ScreenController.Instance.Show<RollPanel>(true).Init(ls);
    }

    public void OnESportButtonClicked()
    {
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<ESportPanelNew>(true)
            .Init(false);
    }

    public void OnShopButtonClicked()
    {
        subInventoryPanel.ForceHidePanel();

        ScreenController.Instance.Show<ShopPanel>(true).Init(ShopTabEnum.ParcelTab);
    }

    public void OnInventoryButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<CharacterInventoryPanel>(true)
            .Init();
    }

    public void OnRSSTheatreButtonClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        subInventoryPanel.ForceHidePanel();
        ScreenController.Instance.Show<RSSPanel>(true)
            .Init();
    }

    public void OnPrisonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Debug.Log("OnPrisonClick");
    }

    public void OnExpoClick()
    {
        // Opens the Play Games achievements UI, then separately loads the achievements and logs
        // each one with its id, progress, completion, last report date and matched type.
        PlayGamesPlatform.Instance.ShowAchievementsUI();
        SoundsPlayer.Instance.OnButtonClick();
        Debug.Log("OnExpoClick");
        Social.LoadAchievements(achievements =>
        {
            foreach (IAchievement achievement in achievements)
            {
                // Stays First when no id in the loop below matches.
                AchievementType type = AchievementType.First;

                // Tries the enum values 1 through 15 in order and keeps the first whose id equals
                // the loaded achievement's id.
                for (int i = 1; i < 16; i++)
                {
                    string achievementId = AchievementManager.GetAchievemnentIDByType((AchievementType)i);
                    if (achievementId.Equals(achievement.id))
                    {
                        type = (AchievementType)i;
                        break;
                    }
                }

                Debug.LogFormat("{0} : {1} : {2} : {3} type = {4}", achievement.id, achievement.percentCompleted,
                    achievement.completed, achievement.lastReportedDate, type);
            }
        });
    }

    /// <summary>
    /// Back input on the map quits the application instead of closing the panel.
    /// </summary>
    public override void CloseByInputButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Application.Quit();
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);

        if (gameObject.activeInHierarchy)
            StartCoroutine(ResetSroll());
    }

    /// <summary>
    /// Puts the scroll in Unrestricted mode with zero elasticity for one frame, then switches it
    /// back to Elastic. Elasticity stays 0 afterwards.
    /// </summary>
    IEnumerator ResetSroll()
    {
        scrollRectEnsureVisible.Scroll.movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
        scrollRectEnsureVisible.Scroll.elasticity = 0;

        // Waits one frame so layout can settle before Elastic is restored.
        yield return null;

        scrollRectEnsureVisible.Scroll.movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;
    }
}
