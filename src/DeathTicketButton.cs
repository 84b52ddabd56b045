/*
 * Pays for a death-timer restore with cash. The label shows the character's restore price, in red
 * when the player cannot afford it. A click either opens a not-enough-cash popup that can lead to
 * the shop, or reports the cash choice through the callback with false.
 */
using UnityEngine;

public class DeathTicketButton : BaseTicketButton
{
    public DeathTicketButton()
    {
    }
    public override void OnTicketButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        base.OnTicketButtonClick();
        Cash deathTimerRestorePrice = this.characterModel.DeathTimerRestorePrice;

        if (!InventoryManager.HasCash(deathTimerRestorePrice))
        {
            // Shortfall shown in the popup is the price minus the player's cash; for a price of
            // 100 and 30 on hand it reads 70.
            Cash remainedCash = deathTimerRestorePrice - PlayerData.Instance.DataModel.Cash;
            ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TITLE), LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_DESCRIPTION, remainedCash), delegate
            {
                ScreenController.Instance.Show<ShopPanel>(false).Init(ShopTabEnum.GoodiesTab);
            }, LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TO_SHOP), delegate
            {
            }, LocalizationProvider.GetString(StringKey.CANCEL));
            confirmPopupPanel.SetupOnClickSoundState(false);
        }
        else if (this.ticketTypeCallback != null)
        {
            // false marks the paid, non-video choice for the owner of the callback.
            this.ticketTypeCallback(false);
        }
    }

    protected override void UpdateUI()
    {
        base.UpdateUI();
        Cash deathTimerRestorePrice = this.characterModel.DeathTimerRestorePrice;

        if (!InventoryManager.HasCash(deathTimerRestorePrice))
        {
            this.ticketLabel.text = string.Format("<color=red>{0}</color>", deathTimerRestorePrice.ToString());
        }
        else
        {
            this.ticketLabel.text = deathTimerRestorePrice.ToString();
        }
    }
}
