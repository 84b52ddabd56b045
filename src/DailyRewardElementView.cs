/*
 * Draws one day of a daily reward list from its model. Init stores the model and then, in one
 * pass, sets the background sprite, the taken mark, the day label and the nested AwardView.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyRewardElementView : MonoBehaviour
{
    [SerializeField]
    private Sprite currentRewardBackgroundSprite;
    [SerializeField]
    private Sprite takenRewardBackgroundSprite;
    [SerializeField]
    private Sprite canTakeRewardBackgroundSprite;

    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Image takenImage;
    [SerializeField]
    private TextMeshProUGUI dayText;

    [SerializeField]
    private AwardView awardView;

    private DailyRewardElementModel dailyRewardElementModel;

    public void Init(DailyRewardElementModel _dailyRewardElementModel)
    {
        dailyRewardElementModel = _dailyRewardElementModel;
        CreateUI();
    }

    private void CreateUI()
    {
        backgroundImage.sprite = GetRewardBackground();
        takenImage.enabled = dailyRewardElementModel.RewardTaken;
        dayText.text = dailyRewardElementModel.DayText;
        // The nested AwardView appends a new set of award clones on every call, so running Init
        // again on the same element adds duplicate entries.
        awardView.Init(dailyRewardElementModel.Award);
    }

    private Sprite GetRewardBackground()
    {
        // The current-day sprite takes priority over the taken state. Otherwise taken days get the
        // taken sprite and the rest get the can-take sprite.
        if (dailyRewardElementModel.CurrentReward)
        {
            return currentRewardBackgroundSprite;
        }

        return dailyRewardElementModel.RewardTaken ? takenRewardBackgroundSprite : canTakeRewardBackgroundSprite;
    }
}
