/*
 * One pooled icon for an active effect. CreateEffect binds a model and shows the element,
 * UpdateEffect rebinds and redraws, and DestroyEffect only hides it so the grid can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectElementView : MonoBehaviour
{
    [SerializeField]
    private Image effectImage;

    [SerializeField]
    private Image progressImage;

    [SerializeField]
    private RectTransform cachedRectTransform;

    private EffectModel effectModel;

    public void CreateEffect(EffectModel _effectModel)
    {
        effectModel = _effectModel;
        gameObject.SetActive(true);
        // Moving to the last sibling places a newly shown effect after those already visible in
        // the parent's order.
        cachedRectTransform.SetAsLastSibling();
        UpdateUI();
    }

    public void DestroyEffect()
    {
        gameObject.SetActive(false);
    }

    public void UpdateEffect(EffectModel _effectModel)
    {
        effectModel = _effectModel;
        UpdateUI();
    }

    public void UpdateUI()
    {
        // An inactive model leaves the previous sprite and fill in place.
        if (effectModel.Active)
        {
            effectImage.sprite = effectModel.EffectSprite;
            progressImage.fillAmount = effectModel.FillAmount;
        }
    }
}
