/*
 * Help screen that closes on the back button. When the orientation changes, it resizes its root to
 * 840 wide in portrait or 550 otherwise, scrolls to the top and passes the new orientation to each
 * help block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class HelpPanel : BasePanel
{
    [SerializeField] private ScrollRect scrollRect;
	[SerializeField] private RectTransform panelRoot;
	[SerializeField] private List<HelpPanelOrientationChanger> helpBlocks;
    
    public void OnClickBackButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    protected override void OnChangeOrientation(Orientation _newOrientation)
    {
        base.OnChangeOrientation(_newOrientation);
        
        // set wight for root block
        panelRoot.sizeDelta = new Vector2(_newOrientation == Orientation.Portrait ? 840 : 550, panelRoot.sizeDelta.y);
        // A normalized position of 1 is the top of the scroll content, so after each rotation
        // reading starts from the top.
        scrollRect.verticalNormalizedPosition = 1;
        
		// change blocks positions
		for (int index = 0; index < helpBlocks.Count; index++)
		{
			helpBlocks[index].OnChangeOrientation(_newOrientation);
		}
    }
}
