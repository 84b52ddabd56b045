/*
 * Recycles a fixed pool of view elements over a longer list of models, so a scroll view lays out
 * only the elements near the visible area. SetupListOfModels fills the pool once, sizes the
 * content from the first element's size, the spacing and the model count, and then renders. On
 * each scroll the callback turns the offset into a starting model index. Only when that index
 * changes does it hide the pool and give element i model start + i with its position. Layouts are
 * a plain row or column, or pages of grid cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

// Takes care of activating/deactivating and populating elements
// when user is scrolling the scroll view content
// Shows only visible elements plus 2 user specified elements from top and bottom for smooth scrolling
public class ScrollRectExtention<T, V> : MonoBehaviour where V : IScrollRectElementModel<T>
{
    [SerializeField] private RectTransform contentRectTransform;

    [SerializeField] private RectTransform scrollViewRectTransform;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] protected ScrollRectType scrollRectType;

    /// <summary>
    /// Pool of view elements; element 0 must exist because it is the clone prefab and the size
    /// reference for every layout calculation.
    /// </summary>
    [SerializeField] protected List<V> uiElementList;

    /// <summary>
    /// Target pool size; CloneElements adds clones until the pool holds this many, and never
    /// removes any.
    /// </summary>
    [SerializeField] int visibleElements = 10;

    /// <summary>
    /// How many element steps before the scroll offset are still filled, so elements appear before
    /// they scroll into view.
    /// </summary>
    [SerializeField] int elementsVisibleBefore = 2;

    /// <summary>
    /// When set, the model count used for sizing is padded up to a whole number of pages.
    /// </summary>
    [SerializeField] bool addPageOffset;

    [SerializeField] int pageElements = 3;

    public int PageElements
    {
        get => pageElements;
        set
        {
            pageElements = value;
            // Only clears the cached start index; the layout changes on the next scroll callback
            // or InvalidateUI.
            lastStartElement = -1;
        }
    }

    [SerializeField] float spaceInPixels = 5;

    public float SpaceInPixels
    {
        get => spaceInPixels;

        set
        {
            spaceInPixels = value;
            lastStartElement = -1;
        }
    }

    [SerializeField] bool alignCenter = true;

    [SerializeField] int horizontalElementInGrid = 1;

    [SerializeField] int verticalElementInGrid = 1;

    /// <summary>
    /// Stays true until the first SetupListOfModels, and the scroll callback returns early while it
    /// is true, since the pool and models are not ready.
    /// </summary>
    bool firstSetup = true;
    int lastStartElement = -1; // stores the first shown element index

    public ScrollRect ScrollRect => scrollRect;

    [SerializeField] bool usePageGrid;

    public bool UsePageGrid
    {
        get => usePageGrid;

        set
        {
            if (value != usePageGrid)
            {
                usePageGrid = value;
                RecalculateContentSize();
                InvalidateUI();
            }
        }
    }

    float pixelsPerElementX;
    float pixelsPerElementY;

    float centerOffsetX;
    float centerOffsetY;

    protected List<T> listOfModels; // list of data that we show in the scroll rect
    public List<V> UIElementList => uiElementList;

    float contentWidth;
    float contentHeight;
    float verticalOffset;

    public void SetupListOfModels(List<T> _listOfModels)
    {
        if (firstSetup)
        {
            CloneElements();
            firstSetup = false;
        }

        lastStartElement = -1;

        // The caller's list is kept by reference, so later edits to it show up on the next render.
        listOfModels = _listOfModels;
        RecalculateContentSize();

        OnScrollValueChangeCallback();
    }

    public void ForceRecalculateContentSize() => RecalculateContentSize();

    // Adjust the viewport size to fit the number of elements
    // Adjust the content size to fit the number of elements
    // Calculate pixels per element
    void RecalculateContentSize()
    {
        // Every recalculation sends the view back to the left and top edges.
        scrollRect.horizontalNormalizedPosition = 0f;
        scrollRect.verticalNormalizedPosition = 1f;

        var listCount = 0;

        if (listOfModels != null)
        {
            listCount = listOfModels.Count;
        }

        if (addPageOffset)
        {
            // Example: 7 models with pageElements 3 gives 7 % 3 = 1, so 2 are added and sizing
            // uses 9.
            var adjustPageSize = listCount % pageElements;

            if (adjustPageSize > 0)
            {
                listCount = listCount + (pageElements - adjustPageSize);
            }
        }

        contentWidth = 0;
        contentHeight = 0;

        centerOffsetX = 0;
        centerOffsetY = 0;

        verticalOffset = 0;

        if (scrollRectType == ScrollRectType.Horizontal)
        {
            pixelsPerElementX = uiElementList[0].Width + spaceInPixels;
            pixelsPerElementY = uiElementList[0].Height + spaceInPixels;

            // Example: 4 elements 100 wide with spacing 5 give 4 * 105 - 5 = 415, since the
            // spacing after the last element is removed.
            var totalContentWidth = listCount * (uiElementList[0].Width + spaceInPixels) - spaceInPixels;

            if (usePageGrid)
            {
                // Counts whole pages only, by integer division, each horizontalElementInGrid
                // columns wide.
                totalContentWidth = (listCount / pageElements) *
                                    (horizontalElementInGrid * (uiElementList[0].Width + spaceInPixels)) -
                                    spaceInPixels;
            }

            // contentWidth holds only the overflow beyond the viewport: 415 in a 300-wide viewport
            // gives 115, and it is negative when the row fits.
            contentWidth = totalContentWidth - scrollViewRectTransform.rect.width;

            // Without a page grid the content is a single row, so its height equals one element's
            // height.
            var totalContentHeight =
                uiElementList[0].Height + spaceInPixels - spaceInPixels;

            if (usePageGrid)
            {
                totalContentHeight = (uiElementList[0].Height + spaceInPixels) * verticalElementInGrid -
                                     spaceInPixels;
            }

            contentHeight = totalContentHeight - scrollViewRectTransform.rect.height;

            if (contentWidth < 0 && alignCenter)
            {
                centerOffsetX = (scrollViewRectTransform.rect.width - totalContentWidth) / 2;
            }
        }
        else // scrollRectType == ScrollRectType.Vertical
        {
            pixelsPerElementX = uiElementList[0].Width + spaceInPixels;
            pixelsPerElementY = uiElementList[0].Height + spaceInPixels;

            var totalContentHeight = listCount * (uiElementList[0].Height + spaceInPixels) - spaceInPixels;

            if (usePageGrid)
            {
                totalContentHeight = listCount * (uiElementList[0].Width + spaceInPixels) / horizontalElementInGrid -
                                     spaceInPixels;
            }

            contentHeight = totalContentHeight - scrollViewRectTransform.rect.height;

            if (contentHeight < 0 && alignCenter)
            {
                // Example: a 500-high viewport with 300 of content gives contentHeight -200 and a
                // shift of (500 - 200) / 2 = 150.
                centerOffsetY = (scrollViewRectTransform.rect.height + contentHeight) / 2;
            }

            // This sum equals the total content height and is the y given to model 0 with no
            // scroll and no centering shift; each later model sits one step lower.
            verticalOffset = contentHeight + scrollViewRectTransform.rect.height;
        }

        // The content rect is extended right by the horizontal overflow and down by the vertical
        // overflow; negative values shrink it.
        contentRectTransform.offsetMin = new Vector2(0f, -contentHeight);
        contentRectTransform.offsetMax = new Vector2(contentWidth, 0f);
    }

    // force re-evaluation of shown elements
    // basically invokes the  OnScrollValueChangeCallback() callback
    public void InvalidateUI()
    {
        lastStartElement = -1;
        OnScrollValueChangeCallback();
    }

    // callback from the scroll view that is called when the user is scrolling
    public void OnScrollValueChangeCallback()
    {
        if (firstSetup)
        {
            return;
        }

        var scrollValue = 0f;

        if (scrollRectType == ScrollRectType.Horizontal)
        {
            // The horizontal offset grows from 0 at the left; a vertical normalized value of 1
            // means top, so it is inverted to give an offset that grows downward.
            scrollValue = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition) * contentWidth;
        }
        else
        {
            scrollValue = (1.0f - Mathf.Clamp01(scrollRect.verticalNormalizedPosition)) * contentHeight;
        }

        // Steps back elementsVisibleBefore elements so that some elements behind the visible edge
        // are also filled.
        var nearestElementToStart = scrollValue - pixelsPerElementX * elementsVisibleBefore;

        if (scrollRectType == ScrollRectType.Vertical)
        {
            nearestElementToStart = scrollValue - pixelsPerElementY * elementsVisibleBefore;
        }

        if (usePageGrid)
        {
            if (scrollRectType == ScrollRectType.Horizontal)
            {
                nearestElementToStart = scrollValue - pixelsPerElementX * horizontalElementInGrid;
            }
            else
            {
                nearestElementToStart = scrollValue - pixelsPerElementX * verticalElementInGrid;
            }
        }

        // make sure we don't show invalid elements at first elements in the scroll area
        if (nearestElementToStart < 0)
        {
            nearestElementToStart = 0f;
        }

        // Example, vertical: offset 520, step 105 and two elements before give 520 - 210 = 310,
        // and 310 / 105 = 2.95 rounds to starting element 3.
        var startingElement = Mathf.RoundToInt(nearestElementToStart / pixelsPerElementX);

        if (scrollRectType == ScrollRectType.Vertical)
        {
            startingElement = Mathf.RoundToInt(nearestElementToStart / pixelsPerElementY);
        }

        if (usePageGrid)
        {
            if (scrollRectType == ScrollRectType.Horizontal)
            {
                // Rounds to a page column, then multiplies by pageElements so the start is the
                // first model of a page.
                startingElement = Mathf.RoundToInt(nearestElementToStart / (pixelsPerElementX *
                                                                            horizontalElementInGrid)) *
                                  pageElements;
            }
            else
            {
                startingElement = Mathf.RoundToInt(nearestElementToStart / pixelsPerElementX *
                                                   verticalElementInGrid);
            }
        }

        // Small scrolls that keep the same starting element cost nothing; only a new start index
        // triggers the relayout.
        if (startingElement == lastStartElement)
        {
            return;
        }

        lastStartElement = startingElement;
        // Everything is hidden first, so pool elements the loop below does not reach stay hidden,
        // for instance past the end of the list.
        HideAllElements();

        var startDrag = startingElement * pixelsPerElementX;

        if (scrollRectType == ScrollRectType.Vertical)
        {
            startDrag = startingElement * pixelsPerElementY;
        }

        if (usePageGrid)
        {
            if (scrollRectType == ScrollRectType.Horizontal)
            {
                startDrag = startingElement * pixelsPerElementX / horizontalElementInGrid;
            }
            else
            {
                startDrag = startingElement * pixelsPerElementX;
            }
        }

        for (var i = 0; i < uiElementList.Count; i++)
        {
            var index = startingElement + i;

            // The loop stops at the end of the models, which also covers an empty list.
            if (index >= listOfModels.Count)
            {
                break;
            }

            var model = listOfModels[index];

            var xPosition = 0f;
            var yPosition = 0f;

            if (usePageGrid)
            {
                if (scrollRectType == ScrollRectType.Horizontal)
                {
                    // Example: pageElements 6, horizontalElementInGrid 3 and index 8 give page 1,
                    // column 2 and row (8 - 6) / 3 = 0, so x is centerOffsetX plus 5 steps and y
                    // is 0.
                    var pageNumber = Mathf.FloorToInt(index / pageElements);
                    var columnPos = index % horizontalElementInGrid;
                    var rowPos = (index - pageNumber * pageElements) / horizontalElementInGrid;
                    xPosition = centerOffsetX + (pageNumber * horizontalElementInGrid + columnPos) *
                        pixelsPerElementX;
                    yPosition = -rowPos * pixelsPerElementY;
                }
                else
                {
                    yPosition = verticalOffset - startDrag - i * pixelsPerElementX - centerOffsetY;
                }
            }
            else
            {
                if (scrollRectType == ScrollRectType.Horizontal)
                {
                    xPosition = centerOffsetX + startDrag + i * pixelsPerElementX;
                }
                else
                {
                    yPosition = verticalOffset - startDrag - i * pixelsPerElementY - centerOffsetY;
                }
            }

            uiElementList[i].InvalidateModel(model, xPosition, yPosition);
        }
    }

    void HideAllElements()
    {
        var count = uiElementList.Count;

        for (var i = count - 1; i >= 0; i--)
        {
            if (uiElementList[i] != null)
            {
                uiElementList[i].Hide();
            }
        }
    }

    void CloneElements()
    {
        // The first pool element serves as the prefab, so clones copy its current state.
        var prefab = uiElementList[0].GameObject;
        var visibleElementsDiff = visibleElements - uiElementList.Count;

        if (visibleElementsDiff > 0)
        {
            for (var i = 0; i < visibleElementsDiff; i++)
            {
                var clone = Instantiate(prefab, contentRectTransform);
                // A clone lacking the V component is not added to the pool.
                var element = clone.GetComponent<V>();

                if (element != null)
                {
                    uiElementList.Add(element);
                }
            }
        }
    }
}

/// <summary>
/// Each subclass fixes the model and view types, since Unity cannot add a generic MonoBehaviour as
/// a component.
/// </summary>
public class ScrollRectExtentionShopModel : ScrollRectExtention<ShopItemModel, ShopItemCard>
{
}

public class ScrollRectExtentionActorModel : ScrollRectExtention<CharacterCardItemModel, SelectCharacterCardItem>
{
}

public class ScrollRectExtentionArenaModel : ScrollRectExtention<CharacterCollectionModel, InventoryArenaView>
{
}

public class ScrollRectExtentionInventoryCharacterModel : ScrollRectExtention<CharacterModel, InventoryCharacterCardItem>
{
}

public class ScrollRectExtentionLeaderboardModel : ScrollRectExtention<LeaderboardItemModel, LeaderboardItemView>
{
}

public class ScrollRectExtentionSquadBonusMatchModel : ScrollRectExtention<SquadBonusMatchModel, SquadBonusMatcElement>
{
}
