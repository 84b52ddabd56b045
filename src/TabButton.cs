/*
 * One button of a tab bar. Clicks and selection requests go to BaseTabBar, which decides;
 * SetSelected(bool) shows or hides the tab's selected marker, and SetInteractable greys the tab's
 * content.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
    [SerializeField] protected BaseTabBar tabBar;
    [SerializeField] protected Button button;
    [SerializeField] protected GameObject tab;
    [SerializeField] protected GameObject tabContent;
    [SerializeField] protected UnityEvent onTabActivated;

    [SerializeField] private RectTransform cachedRectTransform;

    public RectTransform CachedRectTransform
    {
        get
        {
            if (cachedRectTransform == null)
            {
                cachedRectTransform = GetComponent<RectTransform>();
            }
            return cachedRectTransform;
        }
    }

    public virtual void SetSelected(bool value)
    {
        if (tab != null)
        {
            tab.SetActive(value);
        }
    }

    /// <summary>
    /// Asks the tab bar to select this button instead of changing the marker directly.
    /// </summary>
    public void SetSelected()
    {
        tabBar.SetButtonSelected(this);
    }

    public void ActivateTabPanel()
    {
        if (onTabActivated != null)
        {
            onTabActivated.Invoke();
        }
    }

    public bool GetSelected()
    {
        var selected = false;

        if (tab != null)
        {
            // activeInHierarchy is false when a parent is inactive, even if the marker itself is
            // active.
            selected = tab.activeInHierarchy;
        }

        return selected;
    }

    public void SetInteractable(bool state)
    {
        button.interactable = state;

        if (state)
        {
            // Enabled tabs get their normal material back; disabled ones are drawn in greyscale.
            UIMaterialController.SetNoneMaterial(tabContent);
        }
        else
        {
            UIMaterialController.SetGrayscaleMaterial(tabContent);
        }
    }

    public void OnTabClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        tabBar.OnTabButtonPress(this);
    }
}
