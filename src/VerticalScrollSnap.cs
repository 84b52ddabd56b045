/*
 * Snaps a vertical ScrollRect to whole pages. Init records the content's local position for each
 * page, jumps to the starting page and measures the scroll height, and it must run before dragging
 * or any page call. After a drag, a short quick drag moves one page in its direction and any other
 * drag targets the nearest recorded position. Update then eases the content toward that target.
 * Page changes update the optional Pagination toggles and the up/down buttons, and raise
 * OnChangePageCallback once per new page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
[AddComponentMenu("UI/Extensions/Vertical Scroll Snap")]
public class VerticalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private Transform screensContainerTransform; // Container of all screens/pages that we are scrolling through. Set RectTransform inside ScrollRect component here

    /// <summary>
    /// Update counts frames in fastSwipeCounter while the timer flag is set, which is between drag
    /// start and drag end.
    /// </summary>
    private bool fastSwipeTimer = false;
    private int fastSwipeCounter = 0;

    private List<Vector3> positions;
    private ScrollRect scroll_rect;
    private Vector3 lerp_target;
    private bool lerp;
    /// <summary>
    /// Scroll height in whole pixels, read as the negated bottom offset of the content rect;
    /// CurrentScreen divides by it.
    /// </summary>
    private int containerSize;

    [Tooltip("The gameobject that contains toggles which suggest pagination. (optional)")]
    public Pagination paginationGameObject;

    public Button upPageButton;
    public Button downPageButton;

    private int screens = 1;

    private int startingScreen = 1;

    public bool useFastSwipe = true;

    public int fastSwipeThreshold = 100;

    private bool startDrag = true;

    Vector3 startPosition = new Vector3();

    /// <summary>
    /// Page captured at drag start; the swipe commands step from it rather than from the current
    /// offset.
    /// </summary>
    private int currentScreen;
    /// <summary>
    /// Last page reported to OnChangePageCallback; -1 makes the first report fire.
    /// </summary>
    public int currentScreenIndex = -1;

    private int fastSwipeTarget = 30; // how many counts doest it take to activate fast swipe

    private bool fastSwipe = false; //checks for fastswipe

    public event Callbacks.IntCallback OnChangePageCallback;

    public void Init(int _pageCount)
    {
        scroll_rect = gameObject.GetComponent<ScrollRect>();
        screensContainerTransform = scroll_rect.content;
        screens = _pageCount;

        if (paginationGameObject != null)
        {
            paginationGameObject.Init(_pageCount);
        }

        lerp = false;
        positions = new List<UnityEngine.Vector3>();

        if (screens > 0)
        {
            for (var i = 0; i < screens; i++)
            {
                // Example with 3 pages: normalized positions 0, 0.5 and 1; setting each one moves
                // the content so its local position can be recorded.
                scroll_rect.verticalNormalizedPosition = (float)i / (float)(screens - 1);
                positions.Add(screensContainerTransform.localPosition);
            }
        }

        // Example: startingScreen 1 gives 1 - 0 = 1, the top.
        scroll_rect.verticalNormalizedPosition = 1 - ((float)(startingScreen - 1) / (float)(screens - 1));

        containerSize = (int)(-screensContainerTransform.gameObject.GetComponent<RectTransform>().offsetMin.y);
        ChangeBulletsInfo(CurrentScreen());
    }

    void Update()
    {
        if (lerp)
        {
            // Each frame closes 7.5 times the frame time of the remaining gap, so the motion slows
            // near the target; easing stops within 0.005.
            screensContainerTransform.localPosition = Vector3.Lerp(screensContainerTransform.localPosition, lerp_target, 7.5f * Time.deltaTime);
            if (Vector3.Distance(screensContainerTransform.localPosition, lerp_target) < 0.005f)
            {
                lerp = false;
            }

            // The bullets update every frame once the content is within 10 units of the target,
            // before the easing ends.
            if (Vector3.Distance(screensContainerTransform.localPosition, lerp_target) < 10f)
            {
                ChangeBulletsInfo(CurrentScreen());
            }
        }

        if (fastSwipeTimer == true)
        {
            fastSwipeCounter++;
        }
    }

    public void NextScreen() // Call this function for showing next screen with lerp
    {
        // Uses the page from the current scroll offset and marks the target page at once.
        if (CurrentScreen() < screens - 1)
        {
            lerp = true;
            lerp_target = positions[CurrentScreen() + 1];
            ChangeBulletsInfo(CurrentScreen() + 1);
        }
    }

    public void PreviousScreen() // Call this function for showing previous screen with lerp
    {
        if (CurrentScreen() > 0)
        {
            lerp = true;
            lerp_target = positions[CurrentScreen() - 1];
            ChangeBulletsInfo(CurrentScreen() - 1);
        }
    }

    private void NextScreenCommand()
    {
        // Does nothing on the last page or when no page was captured.
        if (currentScreen >= 0 && currentScreen < screens - 1)
        {
            lerp = true;
            lerp_target = positions[currentScreen + 1];
            ChangeBulletsInfo(currentScreen + 1);
        }
    }

    private void PrevScreenCommand()
    {
        if (currentScreen - 1 >= 0)
        {
            lerp = true;
            lerp_target = positions[currentScreen - 1];
            ChangeBulletsInfo(currentScreen - 1);
        }
    }

    private Vector3 FindClosestFrom(Vector3 _start, List<Vector3> _positions)
    {
        Vector3 closest = Vector3.zero;
        var distance = Mathf.Infinity;

        foreach (var position in positions)
        {
            if (Vector3.Distance(_start, position) < distance)
            {
                distance = Vector3.Distance(_start, position);
                closest = position;
            }
        }

        return closest;
    }

    public int CurrentScreen()
    {
        // Page is derived from scroll offset over scroll height, e.g. offset 150 of 300 with 3
        // pages gives floor(1.5) = 1.
        var absPoz = System.Math.Abs(screensContainerTransform.gameObject.GetComponent<RectTransform>().offsetMax.y);
        // Clamping to 1 .. containerSize - 1 keeps the page in 0 .. screens - 1: with 300 and 3
        // pages, offset 0 gives 0 and offset 300 gives floor(2.99) = 2.
        absPoz = Mathf.Clamp(absPoz, 1, (containerSize - 1));
        return Mathf.FloorToInt((absPoz / containerSize) * screens);
    }

    private void ChangeBulletsInfo(int _currentScreen)
    {
        if (_currentScreen < 0)
        {
            _currentScreen = 0;
        }
        else if (screens > 0 && _currentScreen >= screens)
        {
            _currentScreen = screens - 1;
        }

        if (paginationGameObject)
        {
            paginationGameObject.ActivePage(_currentScreen);
        }

        ChangeArrawInfo(_currentScreen);
    }

    private void ChangeArrawInfo(int currentScreen)
    {
        if (upPageButton != null && downPageButton != null)
        {
            // Up is hidden on the first page and down on the last; with no pages, down stays
            // hidden.
            var upState = currentScreen != 0;
            var downState = currentScreen != screens - 1 && screens > 0;

            upPageButton.gameObject.SetActive(upState);
            downPageButton.gameObject.SetActive(downState);
        }

        // The event fires only when the page differs from the last one reported.
        if (OnChangePageCallback != null && currentScreenIndex != currentScreen)
        {
            currentScreenIndex = currentScreen;
            OnChangePageCallback(currentScreenIndex);
        }
    }

    void DistributePages()
    {
        var mOffset = 0;
        int height = Screen.height;
        var pos = 0;
        var maxPosition = 0;

        for (var i = 0; i < screensContainerTransform.transform.childCount; i++)
        {
            RectTransform child = screensContainerTransform.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
            // Example with a 1080-high screen and three children: they go to 0, 1080 and 2160,
            // each sized like this object, and the container's top offset becomes 2160.
            pos = mOffset + (i * height);
            child.anchoredPosition = new Vector2(0, pos);
            child.sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, gameObject.GetComponent<RectTransform>().sizeDelta.y);
        }

        maxPosition = pos + (mOffset * -1);
        screensContainerTransform.GetComponent<RectTransform>().offsetMax = new Vector2(0, maxPosition);
    }

    public void OnBeginDrag(PointerEventData _eventData)
    {
        // The start position and page are captured for the swipe decision in OnEndDrag.
        startPosition = screensContainerTransform.localPosition;

        fastSwipeCounter = 0;
        fastSwipeTimer = true;
        currentScreen = CurrentScreen();
    }

    public void OnEndDrag(PointerEventData _eventData)
    {
        startDrag = true;

        if (scroll_rect.vertical)
        {
            if (useFastSwipe)
            {
                fastSwipe = false;
                fastSwipeTimer = false;

                // A fast swipe needs both at most fastSwipeTarget frames and a move beyond
                // fastSwipeThreshold: 20 frames and 150 units with threshold 100 qualify.
                if (fastSwipeCounter <= fastSwipeTarget)
                {
                    if (System.Math.Abs(startPosition.y - screensContainerTransform.localPosition.y) > fastSwipeThreshold)
                    {
                        fastSwipe = true;
                    }
                }

                if (fastSwipe)
                {
                    // A drop in the content's local y goes to the next page, a rise to the
                    // previous one.
                    if (startPosition.y - screensContainerTransform.localPosition.y > 0)
                    {
                        NextScreenCommand();
                    }
                    else
                    {
                        PrevScreenCommand();
                    }
                }
                else
                {
                    lerp = true;
                    lerp_target = FindClosestFrom(screensContainerTransform.localPosition, positions);
                }
            }
            else
            {
                lerp = true;
                lerp_target = FindClosestFrom(screensContainerTransform.localPosition, positions);
            }
        }
    }

    public void OnDrag(PointerEventData _eventData)
    {
        // Any drag stops an easing in progress so that the user holds the content.
        lerp = false;

        if (startDrag)
        {
            // Because startDrag stays true until here, this re-captures the start position and
            // page on the first drag event after each drag end.
            OnBeginDrag(_eventData);
            startDrag = false;
        }
    }
}
