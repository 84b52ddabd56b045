/*
 * Swaps the background sprite and aspect ratio between landscape and portrait layouts. It applies
 * the current UIRoot orientation in Awake, then again on each OnChangeOrientation event until the
 * object is destroyed. Every orientation other than Landscape uses the vertical sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Background : MonoBehaviour
{
    [SerializeField] private Sprite landscapeSpriteBackground;
    [SerializeField] private Sprite verticalSpriteBackground;

    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private AspectRatioFitter aspectRatioFitter;
    [SerializeField] private Image backgroundImage;

    private void Awake()
    {
        UpdateUI(UIRoot.Instance.CurrentOrientation);
        UIRoot.OnChangeOrientation += UpdateUI;
    }

    private void OnDestroy()
    {
        UIRoot.OnChangeOrientation -= UpdateUI;
    }

    private void UpdateUI(Orientation _orientation)
    {
        // Unity's overloaded == treats a destroyed object as null, so a late orientation event
        // does nothing here.
        if (this == null || gameObject == null) return;

        switch (_orientation)
        {
            case Orientation.Landscape:
                // In landscape the width is twice the height (2:1); in both layouts the height
                // drives the width.
                aspectRatioFitter.aspectRatio = 2f;
                aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;

                backgroundImage.sprite = landscapeSpriteBackground;
                break;
            default:
                // In portrait the width is 0.55 times the height.
                aspectRatioFitter.aspectRatio = 0.55f;
                aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;

                backgroundImage.sprite = verticalSpriteBackground;
                break;
        }

        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
        // The anchors reach 7% past the parent's bottom and top edges. With zero offsets the rect
        // covers 114% of the parent's height.
        rectTransform.anchorMin = new Vector2(0f, -0.07f);
        rectTransform.anchorMax = new Vector2(1f, 1.07f);
        rectTransform.anchoredPosition = Vector2.zero;
    }
}
