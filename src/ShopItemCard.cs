/*
 * Shop item card that shows one model's image, price and award count and reports buy clicks to a
 * callback. Its owner first calls InvalidateModel to place, activate and fill the card, then
 * InitElement to set the buy callback. A localized store price replaces the model price when one
 * exists. An external image, if named, is downloaded and shown in place of the sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Callbacks;

public class ShopItemCard : MonoBehaviour, IScrollRectElementModel<ShopItemModel>
{
    private const float HideOffset = 30f;

    [SerializeField]
    private Image itemImage = null;
    [SerializeField]
    private RawImage rawItemImage = null;

    [SerializeField]
    private TextMeshProUGUI nameText = null;
    [SerializeField]
    private TextMeshProUGUI priceText = null;
    [SerializeField]
    private Text cyrrilicPriceText = null;
    [SerializeField]
    private TextMeshProUGUI countText = null;

    /// <summary>
    /// Fixed card size reported to the scroll list. Hide also uses it to compute the off-screen
    /// position.
    /// </summary>
    public float Height { get { return 300f; } }
    public float Width { get { return 200f; } }

    public GameObject GameObject { get { return gameObject; } }
    public ShopItemModel GetModel { get { return shopItemModel; } }

    private RectTransform cachedRectTransform = null;
    private ShopItemModel shopItemModel = null;
    private ShopItemModelCallback onBuyCallback = null;
    private Vector3 cachedPosition = new Vector3(0f, 0f, 0f);

    private void Awake()
    {
        cachedRectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Sets the model, moves the card to the given local position, resets its scale to 1, activates
    /// it and refreshes its UI.
    /// </summary>
    public void InvalidateModel(ShopItemModel _newModel, float _newXPosition, float _newYPosition)
    {
        shopItemModel = _newModel;
        cachedPosition.x = _newXPosition;
        cachedPosition.y = _newYPosition;
        cachedRectTransform.localPosition = cachedPosition;
        cachedRectTransform.localScale = Vector3.one;
        gameObject.SetActive(true);
        UpdateUI();
    }

    private void UpdateUI()
    {
        itemImage.overrideSprite = shopItemModel.Sprite;
        priceText.text = shopItemModel.Price;
        countText.text = shopItemModel.AwardAmount.ToString();
        string localPrice = string.Empty;
        // Looks up the localized price by the model's BundleID. When no entry exists, the model's
        // own Price text stays.
        if (StoreManager.Instance.localizaedPrices.TryGetValue
            (shopItemModel.BundleID, out localPrice))
        {
            // If the TextMeshPro font lacks any glyph of the localized price, the legacy Text
            // field shows it instead.
            if (!priceText.font.HasCharacters(localPrice))
            {
                cyrrilicPriceText.text = localPrice;
                cyrrilicPriceText.gameObject.SetActive(true);
                priceText.gameObject.SetActive(false);
            }
            else
            {
                cyrrilicPriceText.gameObject.SetActive(false);
                priceText.gameObject.SetActive(true);
            }
            priceText.text = localPrice;
        }

        if (!string.IsNullOrEmpty(shopItemModel.ExternalSpriteName))
        {
            // The download runs as a coroutine on this card.
            StartCoroutine(LoadFromWWW());
        }
    }

    private IEnumerator LoadFromWWW()
    {
        WWW www = new WWW(shopItemModel.ExternalSpriteName);
        yield return www;
        // On a download error, the error is logged and the regular sprite image stays visible.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            rawItemImage.gameObject.SetActive(true);
            rawItemImage.texture = www.texture;
            itemImage.gameObject.SetActive(false);
        }
    }

    public void InitElement(ShopItemModelCallback _onBuyCallback)
    {
        onBuyCallback = _onBuyCallback;
    }

    public void Hide()
    {
        // Moves the card far off-screen without deactivating it. With the 200x300 size that is x =
        // -6000, y = -9000.
        cachedPosition.x = -Width * HideOffset;
        cachedPosition.y = -Height * HideOffset;
        cachedRectTransform.localPosition = cachedPosition;
    }

    /// <summary>
    /// Called when the Buy button on the item card is pressed.
    /// </summary>
    public void OnBuyItemClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // A click before InitElement or InvalidateModel has run does nothing beyond the sound.
        if (onBuyCallback != null && shopItemModel != null)
        {
            onBuyCallback(shopItemModel);
        }
    }
}
