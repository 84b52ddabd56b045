/*
 * Holds the daily reward streak state, with the last reward date serialized as UTC ticks in a
 * long.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyRewardModel
{
  public int RewardDayCounter;
  public long LastRewardTick;

  public DailyRewardModel() {
    RewardDayCounter = 0;
    // A new model therefore counts as already rewarded today.
    LastRewardDate = DateTime.UtcNow;
  }

  public DateTime LastRewardDate {
    get {
      return new DateTime(LastRewardTick, DateTimeKind.Utc);
    }

    set {
      LastRewardTick = value.Ticks;
    }
  }
}
