/*
 * Shows the player's coins, gems and ESport_1 ticket count. It refreshes once when enabled and
 * again on each wallet change event while enabled. The plus button opens the shop on its goodies
 * tab.
 */
using UnityEngine;
using TMPro;

public class CashView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI coinsText;
    [SerializeField] private TextMeshProUGUI gemText;
    [SerializeField] private TextMeshProUGUI ticketsLeft;

    private void OnEnable()
    {
        UpdateCoins(PlayerData.Instance.DataModel.Cash, PlayerData.Instance.DataModel.Tickets);
        // Removing the handler before adding it keeps a single subscription even if OnEnable runs
        // again without OnDisable; otherwise the static event would call UpdateCoins twice per
        // change.
        PlayerDataModel.onWalletChangeCallback -= UpdateCoins;
        PlayerDataModel.onWalletChangeCallback += UpdateCoins;
    }

    /// <summary>
    /// A null wallet or a null ticket keeper leaves its texts unchanged, and any text field left
    /// unassigned is skipped.
    /// </summary>
    private void UpdateCoins(Cash _cash, PlayerTicketsKeeper ticketsKeeper)
    {
        if (_cash != null)
        {
            if (coinsText != null)
            {
                coinsText.text = _cash.Coins.ToString();
            }

            if (gemText != null)
            {
                gemText.text = _cash.Gems.ToString();
            }
        }

        if (ticketsKeeper != null && ticketsLeft != null)
        {
            ticketsLeft.text = $"{ticketsKeeper.GetTicketsCount(TicketType.ESport_1)}";
        }
    }

    public void OnDisable()
    {
        PlayerDataModel.onWalletChangeCallback -= UpdateCoins;
    }

    public void OnPlusElementClick()
    {
        ScreenController.Instance.Show<ShopPanel>(false).Init(ShopTabEnum.GoodiesTab);
    }
}
