/*
 * Shows the daily rewards and lets the player collect today's. Show reads the current reward day,
 * then CreateUI rebuilds the list by cloning a template element under a container, once per
 * configured reward. Collecting takes the reward and closes the panel, and closing may start a
 * tutorial.
 */
using TMPro;
using UnityEngine;

public class DailyRewardPanel : BasePanel
{
	[SerializeField] private TextMeshProUGUI collectButtonLabel;
	[SerializeField] private RectTransform rewardRectTransformObject;
	[SerializeField] private GameObject objectToClone;
	private int currentDayReward;

	public override void Show()
	{
		base.Show();
		// Read before CreateUI, since each element's state is compared against this day.
		currentDayReward = DailyReward.GetDailyRewardDay();
		CreateUI();
	}

	private void CreateUI()
	{
		// Once returned to app from daily reward, send tutorial event.
		TutorialManager.CheckToSendTutorialEvent("tutorial_returned");


		// Removes rows from an earlier Show so reopening does not duplicate them, while keeping
		// the template and any child without a DailyRewardElementView.
		foreach (Transform child in rewardRectTransformObject)
		{
			if (child.gameObject != objectToClone && child.GetComponent<DailyRewardElementView>() != null)
				Destroy(child.gameObject);
		}

		DailyAwardCollection awardCollection = SettingsProvider.Instance.DailyRewardCollection;
		foreach (DailyRewardConfigModel item in awardCollection)
		{
			DailyRewardElementModel dailyAwardModel = new DailyRewardElementModel
			{
				Award = item.Award,
				DayText = string.Format("{0} {1}", LocalizationProvider.GetString(StringKey.DAY), item.Day),
				CurrentReward = item.Day == currentDayReward,
				RewardTaken = item.Day < currentDayReward
			};

			GameObject dailyRewardElementGameObject =
				Instantiate(objectToClone, rewardRectTransformObject);

			// Clones are switched on so they show even when the template is kept inactive.
			dailyRewardElementGameObject.SetActive(true);

			DailyRewardElementView view = dailyRewardElementGameObject.GetComponent<DailyRewardElementView>();
			view.Init(dailyAwardModel);
		}
	}

	public void OnCollectRewardClicked()
	{
		SoundsPlayer.Instance.OnButtonClick();
		DailyReward.TakeDailyReward();
		Close();
	}

	public override void Close()
	{
		base.Close();

		if (PlayerData.Instance.DataModel.Characters.Has4BasicCharacters())
		{
			// Check to start tutorial for eSport.
			TutorialManager.CheckToStartESportTutorial();
		}
	}

	public override void OnLocalizationUpdated()
	{
		collectButtonLabel.text = LocalizationProvider.GetString(StringKey.ESPORT_COLLECT);
		base.OnLocalizationUpdated();
	}
}
