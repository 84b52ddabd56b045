/// <summary>
/// Display data for one daily reward day: label, flags and award.
/// </summary>
public class DailyRewardElementModel
{
    public string DayText;
    public bool RewardTaken;
    public bool CurrentReward;
    public AwardModel Award;
}
