/*
 * Holds daily reward entries keyed by day number. Convert must run after loading and before
 * HasDayAward or GetDayAward are used, because it builds their dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DailyRewardConfigModel
{
    public int Day;
    public AwardModel Award;

    public DailyRewardConfigModel() { }
}

[Serializable]
public class DailyAwardCollection : IEnumerable
{
    public List<DailyRewardConfigModel> RewardsList;

    [NonSerialized]
    private Dictionary<int, DailyRewardConfigModel> rewardsDictionary;

    /// <summary>
    /// Starts at 1 and only grows, so MaxRewardDay is never below 1; days 3, 1 and 5 give 5.
    /// </summary>
    [NonSerialized]
    private int maxRewardDay = 1;

    public int MaxRewardDay
    {
        get
        {
            return maxRewardDay;
        }
    }

    public DailyAwardCollection() { }

    public void Convert()
    {
        // Sorts the serialized list in place, so enumerating afterwards yields entries in
        // ascending day order.
        RewardsList.Sort((x, y) => x.Day.CompareTo(y.Day));

        rewardsDictionary = new Dictionary<int, DailyRewardConfigModel>();

        for (int i = 0; i < RewardsList.Count; i++)
        {
            DailyRewardConfigModel reward = RewardsList[i];
            int day = reward.Day;

            if (day > maxRewardDay)
            {
                maxRewardDay = day;
            }

            if (!rewardsDictionary.ContainsKey(day))
            {
                rewardsDictionary.Add(day, reward);
            }
            else
            {
                // For a repeated day, the entry reached first is kept.
                Logger.Log(LogMode.Error, LoggerLogType.Parsing, "DailyRewardCollection has day dublicates. Dublicate skiped.");
            }
        }
    }

    public bool HasDayAward(int _day)
    {
        return rewardsDictionary.ContainsKey(_day);
    }

    /// <summary>
    /// Throws for a day with no entry, so check HasDayAward first.
    /// </summary>
    public AwardModel GetDayAward(int _day)
    {
        return rewardsDictionary[_day].Award;
    }

    public IEnumerator GetEnumerator()
    {
        for (int i = 0; i < RewardsList.Count; i++)
        {
            yield return RewardsList[i];
        }
    }
}
