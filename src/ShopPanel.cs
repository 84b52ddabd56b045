/*
 * Shop screen that stacks category blocks in a vertical scroll view and forwards show and
 * orientation events to each block.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopPanel : BasePanel
{
    [SerializeField]
    private ScrollRect scrollRect = null;

    [SerializeField]
    private RectTransform panelRoot = null;

    [SerializeField]
    private List<ShopCategoryBlockView> shopBlocks = null;

    public override void Show()
    {
        base.Show();

        // Each block builds its cards only on its first Show, so reopening the panel does not
        // duplicate them.
        for (int i = 0; i < shopBlocks.Count; i++)
        {
            shopBlocks[i].Show();
        }
    }

    /// <summary>
    /// Plays the click sound; the requested tab is not used.
    /// </summary>
    public void Init(ShopTabEnum _newTab)
    {
        SoundsPlayer.Instance.OnButtonClick();
    }

    public void OnClickBackButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    protected override void OnChangeOrientation(Orientation _newOrientation)
    {
        base.OnChangeOrientation(_newOrientation);
        // Only the width changes, 840 in landscape and 550 in portrait. The height stays as it
        // was.
        panelRoot.sizeDelta = new Vector2(_newOrientation == Orientation.Horizontal ? 840f : 550f, panelRoot.sizeDelta.y);
        // A value of 1 scrolls the view back to the top after the relayout.
        scrollRect.verticalNormalizedPosition = 1f;

        for (int i = 0; i < shopBlocks.Count; i++)
        {
            shopBlocks[i].OnChangeOrientation(_newOrientation);
        }
    }
}
