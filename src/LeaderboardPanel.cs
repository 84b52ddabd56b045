/*
 * Leaderboard screen with four tab buttons mapped to the ESport_1 to ESport_4 leaderboards, all
 * served by one shared tab view. Init presses the button for the requested leaderboard. Each tab
 * handler hides the view, swaps the top background sprite, shows the view and inits it with its
 * leaderboard. Hiding the panel hides the view, and orientation changes are passed on to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanel : BasePanel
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
    private TabButton tabButton_0;
    [SerializeField]
    private TabButton tabButton_1;
    [SerializeField]
    private TabButton tabButton_2;
    [SerializeField]
    private TabButton tabButton_3;
    [SerializeField]
    private LeaderboardTabView tab_0;


    public LeaderboardPanel()
    {
    }
    public override void Hide()
    {
        base.Hide();
        this.HideAllTabs();
    }

    public void Init(LeaderboardTabEnum currentTab)
    {
        this.ActivateTab(currentTab);
    }

    private void ActivateTab(LeaderboardTabEnum _newTab)
    {
        // Enum values other than the four listed match no case, so no tab is pressed.
        switch (_newTab)
        {
            case LeaderboardTabEnum.ESport_1:
                this.tabButton_0.OnTabClick();
                break;
            case LeaderboardTabEnum.ESport_2:
                this.tabButton_1.OnTabClick();
                break;
            case LeaderboardTabEnum.ESport_3:
                this.tabButton_2.OnTabClick();
                break;
            case LeaderboardTabEnum.ESport_4:
                this.tabButton_3.OnTabClick();
                break;
        }
    }


    public void OnClickBackButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        this.Close();
    }

    /// <summary>
    /// The four tab handlers differ only in sprite and leaderboard: line_0 goes with ESport_1, and
    /// so on up to line_3 with ESport_4.
    /// </summary>
    public void OnBasicTabActivated()
    {
        this.HideAllTabs();
        this.SetLineBG(line_0);
        // Show comes before Init, so the view is already shown when Init selects its period tab.
        this.tab_0.Show(this);
        this.tab_0.Init(LeaderboardTabEnum.ESport_1);
    }

    public void OnLowKeyTabActivated()
    {
        this.HideAllTabs();
        this.SetLineBG(line_1);
        this.tab_0.Show(this);
        this.tab_0.Init(LeaderboardTabEnum.ESport_2);
    }

    public void OnBoujeeTabActivated()
    {
        this.HideAllTabs();
        this.SetLineBG(line_2);
        this.tab_0.Show(this);
        this.tab_0.Init(LeaderboardTabEnum.ESport_3);
    }

    public void OnGoatTabActivated()
    {
        this.HideAllTabs();
        this.SetLineBG(line_3);
        this.tab_0.Show(this);
        this.tab_0.Init(LeaderboardTabEnum.ESport_4);
    }

    public void OnLeaderboardClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
    }


    private void HideAllTabs()
    {
        this.tab_0.Hide();
    }

    private void SetLineBG(Sprite _newSprite)
    {
        // A missing background image or sprite leaves the current sprite unchanged.
        if (this.topTabBG != null && _newSprite != null)
        {
            this.topTabBG.sprite = _newSprite;
        }
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);
        // The view reloads its list on orientation change, so the rows per page match the new
        // layout.
        this.tab_0.OnOrientationChange(_newOrientatio);
    }
}
