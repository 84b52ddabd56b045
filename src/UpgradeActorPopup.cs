/*
 * Shows a confirmation popup for upgrading a character. Init fills in the description, portrait,
 * duplicate count and price, then registers the confirm callback through AddOkAction. The layout
 * depends on whether a cancel callback exists: with none, RefreshPanel centres the OK button and
 * shows the close button; otherwise it hides the close button and restores the OK button's
 * original x, which Awake records. OK, Cancel and Enter each close the panel before running their
 * callback, and the input close button does nothing while a cancel callback is set.
 */
using static Callbacks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class UpgradeActorPopup : BasePanel
{

	public const string BUTTON_OK = "buttons_gr";
	public const string BUTTON_CANCEL = "buttons_vi";

	[SerializeField]
	private TextMeshProUGUI titleField;
	[SerializeField]
	private MaterilaKeySetter actorView;
	[SerializeField]
	private TextMeshProUGUI duplicatesCount;
	[SerializeField]
	private TextMeshProUGUI descriptionField;
	[SerializeField]
	private TextMeshProUGUI priceText;
	[SerializeField]
	private TextMeshProUGUI okButtonTitle;
	[SerializeField]
	protected GameObject buttonOk;
	[SerializeField]
	protected GameObject pricePanel;
	[SerializeField]
	protected GameObject buttonClose;
	public GameObject ButtonClose{ get { return buttonClose; } }
	public GameObject ButtonOK{ get { return buttonOk; } }

	EmptyCallback onOkAction;
	protected EmptyCallback onCancelAction;

	/// <summary>
	/// The OK button's inspector x position, captured in Awake before RefreshPanel can move it to
	/// zero, so the two-button layout can be restored later.
	/// </summary>
	private float okDefaultXPosition;

	protected override void Awake()
	{
		base.Awake();
		okDefaultXPosition = buttonOk.transform.localPosition.x;
		RefreshPanel();
		isPopup = true;
		isUnique = true;
	}

	public UpgradeActorPopup Init(EmptyCallback onConfirm, CharacterModel characterModel, Cash upgradePrice = null)
	{
		// The displayed level is Level + 2, so a character at Level 0 is described as reaching
		// level 2.
		descriptionField.text = string.Format(LocalizationProvider.GetString(StringKey.INVENTORY_UPGRADE_DESC), characterModel.SettingsActorModel.GetName(), characterModel.Level + 2, ResourcesManager.GetRarityColorText(characterModel.SettingsActorModel.Rarity));
		actorView.SetNewTextures(characterModel.SettingsActorModel);
		duplicatesCount.text = string.Format("x{0}", characterModel.SettingsActorModel.DuplicatesAmountRequired);
		// An explicit price overrides the actor's configured upgrade price; passing null falls
		// back to the configured one.
		SetupUpgradePrice(upgradePrice ?? characterModel.SettingsActorModel.UpgradePrice);
		return AddOkAction(onConfirm, LocalizationProvider.GetString(StringKey.UPGRADE_BUTTON));
	}

	public override void CloseByInputButton()
	{
		if (onCancelAction == null)
		{
			base.CloseByInputButton();
		}
	}

	public UpgradeActorPopup AddOkAction(EmptyCallback _action, string _title)
	{
		okButtonTitle.text = _title;
		onOkAction = _action;
		RefreshPanel();
		return this;
	}

    protected bool onOkClickPlaySound = true;
    public void SetupOnClickSoundState(bool state) {
        onOkClickPlaySound = state;
    }

    public void OnClose()
	{
		Close();
    }

    public virtual void OnOk()
    {
        Close();
        if (onOkClickPlaySound) {
            SoundsPlayer.Instance.OnButtonClick();
        }
        if (onOkAction != null)
            onOkAction();
    }

    public virtual void OnCancel()
    {
        Close();
        SoundsPlayer.Instance.OnButtonClick();
        if (onCancelAction != null)
            onCancelAction();
    }

	private void SetupUpgradePrice(Cash price)
	{
		if (price.IsFree())
		{
			// A free price hides the whole price panel, and priceText keeps whatever it showed
			// before.
			pricePanel.SetActive(false);
		}
		else 
		{
			string text;
			// A single-currency price shows one sprite tag and its amount, so 50 gems becomes
			// "<sprite=1> 50"; otherwise both amounts are listed, gems first.
			if (price.gems > 0 && price.coins == 0)
				text = string.Format("{1} {0}", price.gems, "<sprite=1>");
			else if (price.coins > 0 && price.gems == 0)
				text = string.Format("{1} {0}", price.coins, "<sprite=2>");				
			else
				text = string.Format("{1} {0}, {3} {2}", price.gems, "<sprite=1>", price.coins, "<sprite=2>");

			priceText.text = text;
		}
	}

	protected virtual void RefreshPanel()
	{
		if (onCancelAction == null)
		{
			buttonOk.transform.localPosition = new Vector3(0, buttonOk.transform.localPosition.y, buttonOk.transform.localPosition.z);
			buttonClose.SetActive(true);
		}
		else
		{
			buttonClose.SetActive(false);
			buttonOk.transform.localPosition = new Vector3(okDefaultXPosition, buttonOk.transform.localPosition.y, buttonOk.transform.localPosition.z);
		}
	}

	#region BasePanel

	public override void OnEnterDown()
	{
		base.OnEnterDown();
		OnOk();
	}

	public void SetConfirmButtonSprite(Sprite _buttonSprite)
	{
		if (_buttonSprite != null)
			buttonOk.GetComponent<Image>().sprite = _buttonSprite;
	}

	#endregion
}
