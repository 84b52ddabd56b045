/*
 * Coordinates a row of tab buttons. A button press calls OnTabButtonPress, which deselects every
 * button, selects the pressed one and opens its panel. The panel opens only when a different
 * button is pressed, unless canActivatedAgain allows repeats. With changeTabOrder set, the
 * background and then the selected button are raised to the end of the sibling order, so the
 * selected tab draws over the others.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseTabBar : MonoBehaviour
{
	[SerializeField]
	private bool canActivatedAgain;

	[SerializeField]
	protected bool changeTabOrder;

	[SerializeField]
	protected List<TabButton>	tabButtonsList;

	[SerializeField]
	protected RectTransform		topRectTransformBG;

	//*********************************

	protected TabButton lastPressedButton;

	protected void Clear()
	{
		lastPressedButton = null;
	}


	public virtual void InitializeTabs() // When Tabbing to this Tab Bar
	{
		// Forgets the last pressed button, so the first press after re-entering this bar always
		// opens its panel.
		Clear();

		for (int i = 0 ; i < tabButtonsList.Count ; ++i) {
			tabButtonsList[i].gameObject.SetActive (true);
		}
	}

	protected void DeactivateAllButtons()
	{
		for (int i = 0 ; i < tabButtonsList.Count ; i ++) {
			tabButtonsList[i].SetSelected (false);
		}

		if (changeTabOrder)
			ResetTabBarHierarchy ();
	}

	public void SetAllInteractableState(bool state)
	{
		for (int i = 0 ; i < tabButtonsList.Count ; ++i) {
			tabButtonsList[i].SetInteractable (state);
		}
	}

	public void SetButtonSelected(TabButton tabButton)
	{
		if (tabButton != null) {
			tabButton.SetSelected (true);

			if (changeTabOrder) {
				if (topRectTransformBG != null)
					topRectTransformBG.SetAsLastSibling ();

				tabButton.CachedRectTransform.SetAsLastSibling ();
			}
		}
	}

	public void OnTabButtonPress(TabButton tabButton) // Tab Buttons are calling this method ON PeressUp Action
	{
		DeactivateAllButtons ();
		SetButtonSelected (tabButton);

		if (lastPressedButton != tabButton || canActivatedAgain) {
			tabButton.ActivateTabPanel ();

			lastPressedButton = tabButton;
		}
	}

	private void ResetTabBarHierarchy() // If necessary, resets hierarchy so that Tap Bar Placeholder has lower order for non selected Tab Bar tabs.
	{
		for (int i = 0 ; i < tabButtonsList.Count ; i++) {
			// Assigns sibling indices Count, Count-1 and so on down to 1, so earlier tabs sit
			// later in the order and draw above later ones.
			tabButtonsList[i].CachedRectTransform.SetSiblingIndex (tabButtonsList.Count - i);
		}
	}
}
