/*
 * Drives the e-sport screen: four tournament tabs, each an ESportTabElement paired with a
 * TabButton, a header sprite and a leaderboard id. Init opens the first tab, stops with a
 * no-connection popup when the user is not logged in, and asks for a display name when none is
 * stored. It can then jump to a finished tournament's tab. ActivateTab is the one path that
 * switches tabs; it records the shown tab and the leaderboard id that OnLeaderboardClick later
 * passes on. Name entry loops through popups until PlayFab saves a valid name, the user cancels,
 * or the service is unavailable; the last two close the panel.
 */
using System;
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ESportPanelNew : BasePanel
{
    [SerializeField]
    private Sprite line_0;
    [SerializeField]
    private Sprite line_1;
    [SerializeField]
    private Sprite line_2;
    [SerializeField]
    private Sprite line_3;
    [SerializeField]
    private Image topTabBG;
    [SerializeField]
    private TabButton eSportTabButton_0;
    [SerializeField]
    private TabButton ESportTabButton_1;
    [SerializeField]
    private TabButton ESportTabButton_2;
    [SerializeField]
    private TabButton ESportTabButton_3;
    [SerializeField]
    private ESportTabElement eSportTab_0;
    [SerializeField]
    private ESportTabElement eSportTab_1;
    [SerializeField]
    private ESportTabElement eSportTab_2;
    [SerializeField]
    private ESportTabElement eSportTab_3;
    /// <summary>
    /// Set by ActivateTab to the element currently shown; it keeps the last chosen tab until
    /// another is activated.
    /// </summary>
    public ESportTabElement SelectedESportTab { get; internal set; }
    /// <summary>
    /// Leaderboard id matching the shown tab; ESport_1 to ESport_4 follow the tab order Basic,
    /// LowKey, Boujee, Goat.
    /// </summary>
    LeaderboardTabEnum currentTab;
    /// <summary>
    /// Raised after PlayFab accepts a new display name and it has been stored locally; it is
    /// checked for null before being invoked.
    /// </summary>
    public Callbacks.EmptyCallback OnNameEntered;

    public void Init(bool activateLatestTournament = false)
    {
        // The first tab is shown before the login check, so the panel has a visible tab even when
        // the no-connection popup appears.
        ActivateTab(ESportTabEnum.Basic);
        eSportTabButton_0.SetSelected();
        if (!AccountManager.UserLogedIn)
        {
            ProcessNoConnectionToPlayfab(PlayfabWrapper.NoInternetError);
            return;
        }
        // With no stored display name the name prompt opens; the tab setup below still runs at
        // once, since the prompt works through callbacks.
        if (String.IsNullOrEmpty(PlayerData.Instance.AccountManager.DisplayName))
        {
            UpdateTitleName();
            TutorialManager.CheckToStartESportTutorial();
        }
        ActivateTab(ESportTabEnum.Basic);
        eSportTabButton_0.SetSelected();

        if (activateLatestTournament)
        {
            ActivateLatestTournament();
        }
    }

    public void ActivateLatestTournament()
    {
        // Takes the first record with a nonzero end time that lies in the past, that is, the first
        // finished tournament in list order; a record with endsAt 0 is skipped.
        ESportsRecord record =
            PlayerData.Instance.DataModel.ESports.EsportsRecords.Find(x =>
                x.endsAt != 0 && TimeUtil.LongToTime(x.endsAt) < TimeUtil.UtcNow);
        // With no finished record, or an ID matching none of the four leaderboard ids, the current
        // tab stays unchanged.
        if (record != null)
        {
            if (record.ID == LeaderboardTabEnum.ESport_1.ToString())
            {
                ActivateTab(ESportTabEnum.Basic);
                eSportTabButton_0.SetSelected();
            }
            else if (record.ID == LeaderboardTabEnum.ESport_2.ToString())
            {
                ActivateTab(ESportTabEnum.LowKey);
                ESportTabButton_1.SetSelected();
            }
            else if (record.ID == LeaderboardTabEnum.ESport_3.ToString())
            {
                ActivateTab(ESportTabEnum.Boujee);
                ESportTabButton_2.SetSelected();
            }
            else if (record.ID == LeaderboardTabEnum.ESport_4.ToString())
            {
                ActivateTab(ESportTabEnum.Goat);
                ESportTabButton_3.SetSelected();
            }
        }
    }

    private void UpdateTitleName()
    {
        // The too-short, profane and taken-name popups reopen this prompt from their OK action,
        // while Cancel closes the whole panel.
        MainController.ShowInputPopup(LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_TITLE),
            LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_DESCRIPTION),
            LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_PLACEHOLDER),
            (newName) =>
            {
                // An empty entry reopens the prompt at once, with no message.
                if (String.IsNullOrEmpty(newName))
                {
                    UpdateTitleName();
                }
                else if (newName.Length <= 3)
                {
                    // Names of three characters or fewer are rejected: "abc" shows this too-short
                    // popup, while "abcd" is sent to PlayFab.
                    MainController.ShowConfirmPopup(
                        LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_TOO_SHORT_TITLE),
                        LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_TOO_SHORT_DESCRIPTION, newName),
                        UpdateTitleName, LocalizationProvider.GetString(StringKey.OK));
                }
                else
                {
                    PlayfabWrapper.SetPlayerName(newName, (result) =>
                    {
                        Logger.Log("name upadted to " + result.DisplayName);
                        // The name returned by PlayFab, not the typed text, is stored locally.
                        PlayerData.Instance.AccountManager.DisplayName = result.DisplayName;

                        if (OnNameEntered != null)
                            OnNameEntered();
                    }, (error) =>
                    {
                        // A lost connection and a profane name are told apart; every other failure
                        // is reported as a taken name.
                        if (error.Error == PlayFabErrorCode.ServiceUnavailable)
                        {
                            // Unlike the other failures, this popup closes the panel instead of
                            // reopening the prompt.
                            ProcessNoConnectionToPlayfab(error);
                        }
                        else if (error.Error == PlayFabErrorCode.ProfaneDisplayName)
                        {
                            MainController.ShowConfirmPopup(
                                LocalizationProvider.GetString(StringKey.ESPORT_PROFANE_NAME_TITLE),
                                LocalizationProvider.GetString(StringKey.ESPORT_PROFANE_NAME_DESCRIPTION, newName),
                                UpdateTitleName, LocalizationProvider.GetString(StringKey.OK));
                        }
                        else
                        {
                            MainController.ShowConfirmPopup(
                                LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_EXISTS_TITLE),
                                LocalizationProvider.GetString(StringKey.ESPORT_INPUT_NAME_EXISTS_DESCRIPTION, newName),
                                UpdateTitleName, LocalizationProvider.GetString(StringKey.OK));
                        }
                    });
                }
            }, LocalizationProvider.GetString(StringKey.OK), Close,
            LocalizationProvider.GetString(StringKey.CANCEL));
    }

    void ProcessNoConnectionToPlayfab(PlayFabError error)
    {
        // Closing this popup also closes the panel.
        MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION)
            .AddDescriptionIcon("icon_desc_no connection").AddCloseActions(new Action(Close));
        // The error is also handed to AccountManager.ProcessError, with a callback that does
        // nothing.
        AccountManager.ProcessError(error, null, () => { });
    }

    void ActivateTab(ESportTabEnum _newTab)
    {
        // Every tab is hidden first, so exactly one is visible afterwards for a known value; any
        // other value leaves all four hidden and the other state unchanged.
        HideAllTabs();
        switch (_newTab)
        {
            case ESportTabEnum.Basic:
                SelectedESportTab = eSportTab_0;
                currentTab = LeaderboardTabEnum.ESport_1;
                SetLineBG(line_0);
                eSportTab_0.Show(this);
                eSportTabButton_0.SetSelected(true);
                break;
            case ESportTabEnum.LowKey:
                SelectedESportTab = eSportTab_1;
                currentTab = LeaderboardTabEnum.ESport_2;
                SetLineBG(line_1);
                eSportTab_1.Show(this);
                ESportTabButton_1.SetSelected(true);
                break;
            case ESportTabEnum.Boujee:
                SelectedESportTab = eSportTab_2;
                currentTab = LeaderboardTabEnum.ESport_3;
                SetLineBG(line_2);
                eSportTab_2.Show(this);
                ESportTabButton_2.SetSelected(true);
                break;
            case ESportTabEnum.Goat:
                SelectedESportTab = eSportTab_3;
                currentTab = LeaderboardTabEnum.ESport_4;
                SetLineBG(line_3);
                eSportTab_3.Show(this);
                ESportTabButton_3.SetSelected(true);
                break;
        }   
    }
    public void OnClickBackButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    public void OnBasicTabActivated()
    {
        ActivateTab(ESportTabEnum.Basic);
    }

    public void OnLowKeyTabActivated()
    {
        ActivateTab(ESportTabEnum.LowKey);
    }

    public void OnBoujeeTabActivated()
    {
        ActivateTab(ESportTabEnum.Boujee);
    }

    public void OnGoatTabActivated()
    {
        ActivateTab(ESportTabEnum.Goat);
    }
    
    public void OnLeaderboardClick()
    {
        // Opens the leaderboard for the tab last activated, through currentTab.
        ScreenController.Instance.Show<LeaderboardPanel>(false).Init(currentTab);
    }
    
    public void OnChangeNameClick()
    {
        UpdateTitleName();
    }
    
    void HideAllTabs()
    {
        eSportTab_0.Hide();
        eSportTab_1.Hide();
        eSportTab_2.Hide();
        eSportTab_3.Hide();
    }

    void SetLineBG(Sprite _newSprite)
    {
        // A missing image or sprite leaves the header's current sprite in place.
        if (topTabBG != null && _newSprite != null)
        {
            topTabBG.sprite = _newSprite;
        }
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);
        // All four tabs are told, hidden ones included, so a tab already matches the orientation
        // when it is shown later.
        eSportTab_0.OnOrientationChange(_newOrientatio);
        eSportTab_1.OnOrientationChange(_newOrientatio);
        eSportTab_2.OnOrientationChange(_newOrientatio);
        eSportTab_3.OnOrientationChange(_newOrientatio);
    }
}
