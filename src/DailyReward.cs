/*
 * Decides whether the player may claim today's daily reward, and grants it. CheckDailyReward asks
 * CanTakeDailyReward, which first compares the calendar date of the local clock with the last
 * reward date. Only if those differ does it confirm with the PlayFab server time. The server time
 * is kept in lastServerTime, where it later becomes the new last reward date and the basis of the
 * streak check, so TakeDailyReward relies on a successful check having run first. The reward day
 * counter advances by one per claim and restarts at day one when a day is skipped or the
 * configured maximum is passed.
 */
using System;
using PlayFab.ClientModels;
using static Callbacks;

public class DailyReward
{

  /// <summary>
  /// Blocks overlapping checks; every path that completes resets it.
  /// </summary>
  private static bool isChecked = false;

  public const int FIRST_REWARD_DAY = 1;

  private static DateTime lastServerTime;
  private static DateTime currentUtcTime;

  public static void CheckDailyReward(Action onComplete)
  {
    // When a reward is available, the panel is shown only if the city map is visible, and
    // onComplete is not called on that path.
    CanTakeDailyReward(new BoolCallback((bool canTakeReward) =>
    {
      if (canTakeReward)
      {
        CityMapPanel cityMap = ScreenController.Instance.GetPanel<CityMapPanel>();
        if (cityMap.IsShown)
        {
          DailyRewardPanel daillyRewardPanel = ScreenController.Instance.Show<DailyRewardPanel>(false);
          daillyRewardPanel.AddCloseActions(() =>
          {
            cityMap.UpdateCounters();
          });
        }
      }
      else
      {
        if (onComplete != null)
        {
          onComplete();
        }
      }
    }));
  }

  private static void CanTakeDailyReward(BoolCallback _canTakeDailyReward)
  {
    // While a check is running, or before the tutorial allows rewards, this returns without
    // calling the callback at all.
    if (isChecked) return;
    if (!TutorialManager.ReadyForDailyRewards()) return;

    isChecked = true;

    if (!AccountManager.UserLogedIn)
    {
      if (_canTakeDailyReward != null)
      {
        _canTakeDailyReward(false);
      }
      isChecked = false;
      return;
    }

    currentUtcTime = DateTime.UtcNow;
    DateTime lastRewardUtcTime = PlayerData.Instance.DataModel.DailyRewardModel.LastRewardDate;

    // The local date is checked first, so no server call is made when the reward was already taken
    // today.
    if (CheckCanTakeReward(currentUtcTime, lastRewardUtcTime))
    {
      PlayfabWrapper.GetTime(0, (GetTimeResult result) =>
      {
        lastServerTime = result.Time;
        if (CheckCanTakeReward(lastServerTime, lastRewardUtcTime))
        {
          if (_canTakeDailyReward != null)
          {
            _canTakeDailyReward(true);
          }
        }
        else
        {
          if (_canTakeDailyReward != null)
          {
            _canTakeDailyReward(false);
          }
        }
        isChecked = false;
        return;
      }, (PlayFab.PlayFabError error) =>
      {
        if (_canTakeDailyReward != null)
        {
          _canTakeDailyReward(false);
        }
        isChecked = false;
        return;
      });
    }
    else
    {
      if (_canTakeDailyReward != null)
      {
        _canTakeDailyReward(false);
      }
      isChecked = false;
      return;
    }
  }

  private static bool CheckCanTakeReward(DateTime currentTime, DateTime lastRewardTime)
  {
    // Compares calendar dates rather than a 24-hour gap, so a reward at 23:50 allows another at
    // 00:10.
    return currentTime.Date != lastRewardTime.Date;
  }

  private static bool CanGetNextReward()
  {
    DateTime lastRewardDate = PlayerData.Instance.DataModel.DailyRewardModel.LastRewardDate;
    // Counts whole days between the last reward date and the server date; more than one day means
    // a day was missed. For example, a last reward on the 3rd with the server on the 5th gives 2
    // days and the streak restarts, while the server on the 4th gives exactly 1 day and the streak
    // continues.
    DateTime serverDate = new DateTime(lastServerTime.Year, lastServerTime.Month, lastServerTime.Day, 0, 0, 0, DateTimeKind.Utc);
    DateTime lastRewardDateNoTime = new DateTime(lastRewardDate.Year, lastRewardDate.Month, lastRewardDate.Day, 0, 0, 0, DateTimeKind.Utc);
    TimeSpan timeSpan = serverDate - lastRewardDateNoTime;
    double daySeconds = new TimeSpan(1, 0, 0, 0).TotalSeconds;
    return timeSpan.TotalSeconds > daySeconds;
  }

  public static int GetDailyRewardDay()
  {
    if (CanGetNextReward())
    {
      return FIRST_REWARD_DAY;
    }
    else
    {
      int nextRewardDay = PlayerData.Instance.DataModel.DailyRewardModel.RewardDayCounter + 1;
      // Wraps after the last configured day; for example, with a maximum of 7, counter 7 gives 8,
      // which restarts at 1.
      if (nextRewardDay > SettingsProvider.Instance.DailyRewardCollection.MaxRewardDay)
      {
        nextRewardDay = FIRST_REWARD_DAY;
      }
      return nextRewardDay;
    }
  }

  public static void TakeDailyReward()
  {
    int nextRewardDay = GetDailyRewardDay();
    PlayerData.Instance.DataModel.DailyRewardModel.RewardDayCounter = nextRewardDay;
    GenerateReward();
  }

  private static void GenerateReward()
  {
    // Storing the server time makes CheckCanTakeReward refuse another claim until the server date
    // changes.
    PlayerData.Instance.DataModel.DailyRewardModel.LastRewardDate = lastServerTime;

    int currentDayReward = PlayerData.Instance.DataModel.DailyRewardModel.RewardDayCounter;

    // Days without a configured award still update the date and the counter, and still save.
    if (currentDayReward >= FIRST_REWARD_DAY && 
        SettingsProvider.Instance.DailyRewardCollection.HasDayAward(currentDayReward))
    {
      AwardModel awardModel = SettingsProvider.Instance.DailyRewardCollection.GetDayAward(currentDayReward);
      PlayerData.Instance.DataModel.AddAwardModel(awardModel);
    }

    PlayerData.Instance.SaveAll();
  }
}
