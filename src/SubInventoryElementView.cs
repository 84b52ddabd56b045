/*
 * A small inventory cell that shows an icon and a count from a SubElementModel, with an optional
 * click action and an alternate background when Odd is set. Until Init binds a model, UpdateCount,
 * the click handler and redraws do nothing; after that, UpdateCount edits the bound model's text
 * in place and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Plain data for one cell. It is held by reference, so edits made through UpdateCount are visible
/// to whoever owns the object.
/// </summary>
public class SubElementModel
{
    // Здесь будут храниться данные которыи нужны
    public Sprite ElementSrite;
    public string ElementCountText;
    public Callbacks.EmptyCallback OnElementClickCallback;
    public bool Odd;
}

public class SubInventoryElementView : MonoBehaviour
{
    [SerializeField] private GameObject clickButtonGameObject;
    [SerializeField] private Image oddBackground;
    [SerializeField] private Image iconImage;
    [SerializeField] private TextMeshProUGUI countText;

    private SubElementModel subElementModel;

    public void Init(SubElementModel _subElementModel)
    {
        subElementModel = _subElementModel;
        UpdateUI();
    }

    public void UpdateCount(int _newCount)
    {
        if(subElementModel != null)
        {
            // For example, 12 becomes the text "12", and the shared model keeps that text for
            // later redraws.
            subElementModel.ElementCountText = _newCount.ToString();
            UpdateUI();
        }
    }

    public void OnElementClick()
    {
        if(subElementModel != null && subElementModel.OnElementClickCallback != null)
        {
            subElementModel.OnElementClickCallback.Invoke();
        }
    }

    private void UpdateUI()
    {
        if(subElementModel != null)
        {
            if(oddBackground != null)
            {
                oddBackground.enabled = subElementModel.Odd;
            }

            if(clickButtonGameObject != null)
            {
                // The click button is shown only when a callback exists, so cells without an
                // action offer nothing to press.
                clickButtonGameObject.SetActive(subElementModel.OnElementClickCallback != null);
            }

            iconImage.sprite = subElementModel.ElementSrite;
            countText.text = subElementModel.ElementCountText;
        }
    }
}
