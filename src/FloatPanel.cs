/*
 * Places a pop-up panel next to a screen point. It tries the panel's arrows in list order and uses
 * the first one whose panel position keeps the whole panel on screen. AttachToScreenPoint stores
 * the point, hides the panel's renderers and starts RecalculateLayout. That coroutine waits one
 * frame for layout, shows the renderers again, then moves the panel and enables that one arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatPanel : MonoBehaviour
{
	[SerializeField] private List<FloatingElementArrow> arrowList;
	[SerializeField] private RectTransform panelRootRectTransform;

	private CanvasRenderer[] floatPointCanvasElements;

	private Vector2 attachPointScreenCoord;

	

	public void AttachToScreenPoint(Vector2 _attachPointInScreenCoord)
	{
		attachPointScreenCoord = _attachPointInScreenCoord;
		floatPointCanvasElements = panelRootRectTransform.GetComponentsInChildren<CanvasRenderer>();
		// Culling the renderers keeps the panel from being drawn until its position is known.
		ControllAllRenderers(true);
		StartCoroutine(RecalculateLayout());
	}

	private void ControllAllRenderers(bool state)
	{
		for (int index = 0; index < floatPointCanvasElements.Length; index++)
		{
			CanvasRenderer item = floatPointCanvasElements[index];
			item.cull = state;
		}
	}

	public IEnumerator RecalculateLayout()
	{
		DisableAllArrows();
		// Waiting one frame lets the panel's rect take its laid-out size before it is read.
		yield return null;
		ControllAllRenderers(false);
		
		float panelWidth = panelRootRectTransform.rect.width;
		float panelHeight = panelRootRectTransform.rect.height;
		
		// If no arrow fits, all arrows stay hidden and the panel keeps its old position.
		for (int index = 0; index < arrowList.Count; index++)
		{
			var item = arrowList[index];
			Vector2 itemAttachPoint = SwitchToRectTransform(panelRootRectTransform, item.offsetRectTransform);
			
			if (IsInScreenBound(itemAttachPoint, panelWidth, panelHeight))
			{
				item.gameObject.SetActive(true);
				panelRootRectTransform.localPosition = attachPointScreenCoord + itemAttachPoint;
				break;
			}
		}
	}
	
	private bool IsInScreenBound(Vector2 _offsetToCenter, float _width, float _height)
	{
		// Tests the panel rectangle centered at the attach point plus the offset. For example,
		// attach point (100, 200), offset (0, -50) and a 300 by 200 panel give left = -50, so that
		// arrow is rejected.
		float left = attachPointScreenCoord.x + _offsetToCenter.x - _width * 0.5f;
		float right = attachPointScreenCoord.x + _offsetToCenter.x + _width * 0.5f;

		float top = attachPointScreenCoord.y + _offsetToCenter.y + _height * 0.5f;
		float bottom = attachPointScreenCoord.y + _offsetToCenter.y - _height * 0.5f;

		return InScreenBound(top, left, bottom, right);
	}

	private bool InScreenBound(float top, float left, float bottom, float right)
	{
		float screenWidth = ScreenController.Instance.Width;
		float screenHeight = ScreenController.Instance.Height;

		// On all four edges the bounds run from 0 inclusive to the ScreenController width or
		// height exclusive.
		return top >= 0 && top < screenHeight && left >= 0 && left < screenWidth &&
				  bottom >= 0 && bottom < screenHeight && right >= 0 && right < screenWidth;
	}

	private void DisableAllArrows()
	{
		for (int index = 0; index < arrowList.Count; index++)
		{
			arrowList[index].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns the panel center relative to the center of the arrow's offset rect, shifted by that
	/// rect's anchored position. The pivot offsets turn pivot-based positions into rect centers,
	/// and the null camera suits a screen-space overlay canvas.
	/// </summary>
	private Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
	{
		Vector2 localPoint;
		Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * 0.5f + from.rect.xMin, from.rect.height * 0.5f + from.rect.yMin);
		Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);
		screenP += fromPivotDerivedOffset;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);
		Vector2 pivotDerivedOffset = new Vector2(to.rect.width * 0.5f + to.rect.xMin, to.rect.height * 0.5f + to.rect.yMin);
		return to.anchoredPosition + localPoint - pivotDerivedOffset;
	}
}
