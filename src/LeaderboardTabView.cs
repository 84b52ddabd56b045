/*
 * Loads and lists one leaderboard, chosen by the tab set in Init and a daily, weekly or all-time
 * period. Each period handler stores the period and calls LoadLeaderboard, which clears the list,
 * shows a loader and requests the named board. The reply callbacks fill the scroll list and set
 * page size and snap scrolling by orientation, or show an empty or failure message. A shared
 * request counter drops replies from loads that were superseded, and an orientation change
 * reloads.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LeaderboardTabView : BaseTabPanel
{
    /// <summary>
    /// Rows per page in horizontal orientation; vertical orientation uses 13.
    /// </summary>
    private const int ITEM_PER_PAGE_HORIZONTAL = 6;
    private const int ITEM_PER_PAGE_VERTICAL = 13;

    [SerializeField]
    private AnimationLoadingText animationLoadingText;
    [SerializeField]
    private ScrollRectExtentionLeaderboardModel scrollRectExtentionLeaderboardModel;
    [SerializeField]
    private VerticalScrollSnap verticalScrollSnap;
    [SerializeField]
    private BaseTabBar baseTabBar;
    [SerializeField]
    private TabButton tabButton_0;
    [SerializeField]
    private TabButton tabButton_1;
    [SerializeField]
    private TabButton tabButton_2;
    [SerializeField]
    private TextMeshProUGUI messageText;

    /// <summary>
    /// Static, so the count is shared by every instance of this view; a load started by any of them
    /// makes older pending replies be ignored.
    /// </summary>
    private static int loaderCounter = 0;

    private LeaderboardTabEnum currentLeaderboardTab;
    private LeaderboardType currentLeaderboardType;
    private Leaderboard leaderboardModel;
    /// <summary>
    /// Starts at the horizontal value and is set from the current orientation whenever a load
    /// succeeds.
    /// </summary>
    private int itemPerPage = ITEM_PER_PAGE_HORIZONTAL;

    public LeaderboardTabView()
    {
        leaderboardModel = new Leaderboard();
    }

    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);
    }

    public void Init(LeaderboardTabEnum _currentLeaderboardTab)
    {
        this.currentLeaderboardTab = _currentLeaderboardTab;

        // Presses again the period tab stored by the last handler, or the enum's default before
        // any handler ran, so switching leaderboards keeps the chosen period.
        switch (this.currentLeaderboardType)
        {
            case LeaderboardType.Daily:
                this.baseTabBar.OnTabButtonPress(this.tabButton_0);
                break;
            case LeaderboardType.Weekly:
                this.baseTabBar.OnTabButtonPress(this.tabButton_1);
                break;
            case LeaderboardType.AllTime:
                this.baseTabBar.OnTabButtonPress(this.tabButton_2);
                break;
        }
    }

    public void OnDailyTabActicatad()
    {
        this.currentLeaderboardType = LeaderboardType.Daily;
        this.LoadLeaderboard();
    }

    public void OnWeekTabActicatad()
    {
        this.currentLeaderboardType = LeaderboardType.Weekly;
        this.LoadLeaderboard();
    }

    public void OnAllTimeTabActicatad()
    {
        this.currentLeaderboardType = LeaderboardType.AllTime;
        this.LoadLeaderboard();
    }

    private void LoadLeaderboard()
    {
        loaderCounter++;
        // Captured per request and compared in both callbacks.
        int requestCounter = loaderCounter;
        this.messageText.text = string.Empty;
        // The list is emptied before the reply arrives, so old rows are not left visible while
        // loading.
        this.scrollRectExtentionLeaderboardModel.SetupListOfModels(new List<LeaderboardItemModel>());
        this.animationLoadingText.ShowLoading();

        this.leaderboardModel.GetLeaderboard(Leaderboard.GetLeaderboardName(this.currentLeaderboardTab, this.currentLeaderboardType), (LeaderboardModel result) =>
        {
            if (loaderCounter == requestCounter)
            {
                this.animationLoadingText.HideLoading();
                this.scrollRectExtentionLeaderboardModel.PageElements = (UIRoot.Instance.CurrentOrientation == Orientation.Horizontal) ? ITEM_PER_PAGE_HORIZONTAL : ITEM_PER_PAGE_VERTICAL;
                this.scrollRectExtentionLeaderboardModel.SetupListOfModels(result.Places);
                this.itemPerPage = (UIRoot.Instance.CurrentOrientation == Orientation.Horizontal) ? ITEM_PER_PAGE_HORIZONTAL : ITEM_PER_PAGE_VERTICAL;
                int totalElementCount = result.Places.Count;

                // Snap paging is only turned on when the rows fill more than one page.
                if (totalElementCount > this.itemPerPage)
                {
                    int sizeDifference = totalElementCount % this.itemPerPage;

                    if (sizeDifference > 0)
                    {
                        // For 20 places and 6 per page the remainder is 2, so the snap is
                        // initialized with 20 - 3 = 17. A count divisible by the page size, such
                        // as 18, passes through as 18.
                        totalElementCount -= (sizeDifference + 1);
                    }

                    this.verticalScrollSnap.enabled = true;
                    this.verticalScrollSnap.Init(totalElementCount);
                }
                else
                {
                    this.verticalScrollSnap.enabled = false;
                }

                if (result.Places.Count == 0)
                {
                    this.messageText.text = LocalizationProvider.GetString(StringKey.LEADERBOARD_EMPTY);
                }
            }
        },
        () =>
        {
            if (loaderCounter == requestCounter)
            {
                this.messageText.text = LocalizationProvider.GetString(StringKey.LEADERBOARD_FAIL_LOAD);
                this.animationLoadingText.HideLoading();
            }
        });
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void OnOrientationChange(Orientation _newOrientation)
    {
        base.OnOrientationChange(_newOrientation);
        this.LoadLeaderboard();
    }
}
