/*
 * Adds a sprite swap to the orientation layout: after the base class repositions the
 * RectTransform, the image shows horizontalSprite for Landscape and verticalSprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageRectTransformLayout : RectTransformLayout
{
    [SerializeField] private Sprite horizontalSprite;
    [SerializeField] private Sprite verticalSprite;
    [SerializeField] private Image imageNeedToFlip;
    protected override void SetupRectTransformLayoutModel(Orientation _newOrientation)
    {
        base.SetupRectTransformLayoutModel(_newOrientation);
        imageNeedToFlip.sprite = _newOrientation == Orientation.Landscape ? horizontalSprite : verticalSprite;
    }
}
