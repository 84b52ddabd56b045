/*
 * Builds one page-indicator toggle per page under a container and switches on the toggle of the
 * current page. Init must run first: it stores the count, clears the container, clones the prefab
 * once per page and selects the start page, and ActivePage then moves the mark.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pagination : MonoBehaviour
{
    [SerializeField] private GameObject pageElementPrefab;
    [SerializeField] private RectTransform cachedRectTransform;

    private int pageCount;
    private List<Toggle> pageList;

    //############# INIT ##############

    public void Init(int _pageCount, int currentPage = 0)
    {
        pageCount = _pageCount;
        pageList = new List<Toggle>();

        CloneElements();
        ActivePage(currentPage);
    }

    //############# MAIN API ##############

    public void ActivePage(int _pageNum)
    {
        // Out-of-range pages are ignored, and with one page or fewer no toggles exist at all; the
        // other toggles are not switched off here.
        if (_pageNum >= 0 && _pageNum < pageList.Count && pageCount > 1)
        {
            pageList[_pageNum].isOn = true;
        }
    }

    //############# INTERNAL ##############

    // creation and initialization of elements
    private void CloneElements()
    {
        foreach (Transform child in cachedRectTransform)
        {
            Destroy(child.gameObject);
        }

        if (pageCount > 1)
        {
            for (var i = 0; i < pageCount; i++)
            {
                var clone = Instantiate(pageElementPrefab, cachedRectTransform);
                clone.SetActive(true);
                var toggle = clone.GetComponent<Toggle>();
                toggle.isOn = false;
                pageList.Add(toggle);
            }
        }
    }
}
