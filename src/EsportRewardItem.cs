/*
 * Shows one round of an esport tournament result: the round number, the reward's icon and amount,
 * and the change in rating. Init picks one of three looks: not started, won when the rating delta
 * is positive, or lost otherwise. Lost and not-started rounds use the faded reward sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class EsportRewardItem : MonoBehaviour
{
	[SerializeField] private Image roundIcon;
	[SerializeField] private Image awardIcon;
	[SerializeField] private Image roundResultIcon;
	[SerializeField] private Image ribbonIcon;

	[SerializeField] private Sprite looseRoundSprite;
	[SerializeField] private Sprite roundNotStartedSprite;

	[SerializeField] private Sprite ticketSprite;
	[SerializeField] private Sprite moneySprite;
	[SerializeField] private Sprite parcelSprite;
	[SerializeField] private Sprite gemsSprite;

	[SerializeField] private Sprite looseParcelSprite;
	[SerializeField] private Sprite looseMoneySprite;
	[SerializeField] private Sprite looseTicketSprite;
	[SerializeField] private Sprite looseGemsSprite;

	[SerializeField] private Sprite looseResultSprite;
	[SerializeField] private Sprite looseRibbonSprite;

	[SerializeField] private TextMeshProUGUI roundName;
	[SerializeField] private TextMeshProUGUI raitingDelta;
	[SerializeField] private TextMeshProUGUI awardAmount;

	private DropTableModel award;
	private int deltaPoints;

	public void Init(ESportTournamentResult tournamentResult, int index, bool notStarted)
	{
		// The same index reads both lists, so rewards and scorePointsDelta must line up and hold
		// at least index + 1 entries.
		award = tournamentResult.rewards[index];
		deltaPoints = tournamentResult.scorePointsDelta[index];

		awardAmount.text = GetModelAmout(award);
		// The index is zero-based, so index 0 shows as round 1.
		roundName.text = LocalizationProvider.GetString(StringKey.ESPORT_RESULT_ROUND, index + 1);
		
		if(notStarted)
		{
			NotStartedCase();
		}
		else if (deltaPoints > 0)
		{
			WinCase();
		}
		else
		{
			// A delta of zero or less lands here, so an unchanged rating counts as a lost round.
			LoseCase();
		}
	}

	private void WinCase()
	{
		// Only the award icon and the delta text change; the round, result and ribbon icons keep
		// their serialized sprites. A delta of 15 is shown as +15.
		awardIcon.overrideSprite = GetModelImage(award, false);
		raitingDelta.text = string.Format("+{0}", deltaPoints);
	}

	private void LoseCase()
	{
		roundIcon.overrideSprite = looseRoundSprite;
		awardIcon.overrideSprite = GetModelImage(award, true);
		roundResultIcon.overrideSprite = looseResultSprite;
		ribbonIcon.overrideSprite = looseRibbonSprite;
		// Negative deltas already carry their minus sign, so -8 is shown as -8.
		raitingDelta.text = deltaPoints.ToString();
	}

	private void NotStartedCase()
	{
		roundIcon.overrideSprite = roundNotStartedSprite;
		awardIcon.overrideSprite = GetModelImage(award, true);
		// Here the result and ribbon icons are hidden rather than given new sprites.
		roundResultIcon.gameObject.SetActive(false);
		ribbonIcon.gameObject.SetActive(false);
		raitingDelta.text = string.Empty;
	}

	private Sprite GetModelImage(DropTableModel model, bool failed)
	{
		// Parcel and Container share the parcel sprites; any type not listed returns null.
		switch (model.Type)
		{
			case "Parcel":
			case "Container":
				return failed ? looseParcelSprite : parcelSprite;
			case "Coins":
				return failed ? looseMoneySprite : moneySprite;
			case "Gems":
				return failed ? looseGemsSprite : gemsSprite;
			case "Ticket":
				return failed ? looseTicketSprite : ticketSprite;
		}
		return null;
	}

	private string GetModelAmout(DropTableModel model)
	{
		// Countable rewards show Amount, and currencies show the Value string as stored; any type
		// not listed shows a dash.
		switch (model.Type)
		{
			case "Ticket":
			case "Parcel":
			case "Container":
				return model.Amount.ToString();
			case "Gems":
			case "Coins":
				return model.Value;
		}
		return "-";
	}
}
