using System.Collections.Generic;

/// <summary>
/// Serializable container so the achievement list can be saved and restored as one object.
/// </summary>
[System.Serializable]
public class AchievemntsHolder {

    public List<AchievementModel> Achievements;

    public AchievemntsHolder() {
        this.Achievements = new List<AchievementModel>();
    }

}
