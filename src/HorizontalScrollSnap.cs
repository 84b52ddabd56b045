using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Snaps a horizontal ScrollRect to whole pages after dragging, with optional fast swipe and page
/// dots and arrows. The horizontal twin of VerticalScrollSnap; pages are evenly spaced values of
/// horizontalNormalizedPosition, page 0 on the left.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
[AddComponentMenu("UI/Extensions/Horizontal Scroll Snap")]
public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [Tooltip("The gameobject that contains toggles which suggest pagination. (optional)")]
    public Pagination paginationGameObject;

    public Button prevPageButton;
    public Button nextPageButton;

    public bool useFastSwipe = true;

    public int fastSwipeThreshold = 100;

    /// <summary>
    /// Page shown or being moved to; -1 before Init.
    /// </summary>
    public int currentScreenIndex = -1;

    public event Callbacks.IntCallback OnChangePageCallback;

    private ScrollRect scrollRect;
    private int screens = 1;

    private bool lerp;
    private float lerpTarget;

    private bool startDrag = true;
    private bool fastSwipeTimer = false;
    private int fastSwipeCounter = 0;
    private int fastSwipeTarget = 30; // frames within which a long enough swipe turns the page
    private float startPosition;
    private int startScreen;

    public void Init(int _pageCount, int _startPage)
    {
        scrollRect = GetComponent<ScrollRect>();
        screens = _pageCount;

        if (paginationGameObject != null)
        {
            paginationGameObject.Init(_pageCount);
        }

        ShowScreenPage(_startPage);
    }

    /// <summary>
    /// Jumps to the page without easing.
    /// </summary>
    public void ShowScreenPage(int _page)
    {
        lerp = false;
        scrollRect.horizontalNormalizedPosition = PagePosition(_page);
        ChangeBulletsInfo(_page);
    }

    void Update()
    {
        if (lerp)
        {
            // Eases toward the target each frame, slowing as it nears it.
            float position = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, lerpTarget, 7.5f * Time.deltaTime);
            if (Mathf.Abs(position - lerpTarget) < 0.001f)
            {
                position = lerpTarget;
                lerp = false;
            }
            scrollRect.horizontalNormalizedPosition = position;
        }

        if (fastSwipeTimer)
        {
            fastSwipeCounter++;
        }
    }

    public void NextScreen() // Call this function for showing next screen with lerp
    {
        LerpToScreen(ShownScreen() + 1);
    }

    public void PreviousScreen() // Call this function for showing previous screen with lerp
    {
        LerpToScreen(ShownScreen() - 1);
    }

    public int CurrentScreen()
    {
        if (screens < 2)
        {
            return 0;
        }
        return Mathf.RoundToInt(Mathf.Clamp01(scrollRect.horizontalNormalizedPosition) * (screens - 1));
    }

    /// <summary>
    /// While easing, the page being moved to, so repeated clicks go on from it.
    /// </summary>
    private int ShownScreen()
    {
        return lerp ? currentScreenIndex : CurrentScreen();
    }

    private float PagePosition(int _page)
    {
        return screens < 2 ? 0f : Mathf.Clamp(_page, 0, screens - 1) / (float)(screens - 1);
    }

    private void LerpToScreen(int _screen)
    {
        if (screens < 1)
        {
            return;
        }
        _screen = Mathf.Clamp(_screen, 0, screens - 1);
        lerp = true;
        lerpTarget = PagePosition(_screen);
        ChangeBulletsInfo(_screen);
    }

    private void ChangeBulletsInfo(int _currentScreen)
    {
        // Clamped so dots, arrows and listeners never get an index outside the pages.
        _currentScreen = Mathf.Clamp(_currentScreen, 0, Mathf.Max(0, screens - 1));

        if (paginationGameObject)
        {
            paginationGameObject.ActivePage(_currentScreen);
        }

        if (prevPageButton != null && nextPageButton != null)
        {
            prevPageButton.gameObject.SetActive(_currentScreen != 0);
            nextPageButton.gameObject.SetActive(_currentScreen != screens - 1 && screens > 0);
        }

        // The page event fires only when the page actually changes, not on every lerp frame.
        if (currentScreenIndex != _currentScreen)
        {
            currentScreenIndex = _currentScreen;
            if (OnChangePageCallback != null)
            {
                OnChangePageCallback(currentScreenIndex);
            }
        }
    }

    public void OnBeginDrag(PointerEventData _eventData)
    {
        startPosition = scrollRect.content.localPosition.x;
        startScreen = CurrentScreen();
        fastSwipeCounter = 0;
        fastSwipeTimer = true;
    }

    public void OnEndDrag(PointerEventData _eventData)
    {
        startDrag = true;
        fastSwipeTimer = false;

        if (scrollRect.horizontal)
        {
            // A swipe counts as fast only if it ends within fastSwipeTarget frames and moves more
            // than fastSwipeThreshold units; it turns one page from where it began.
            float moved = startPosition - scrollRect.content.localPosition.x;
            if (useFastSwipe && fastSwipeCounter <= fastSwipeTarget && Mathf.Abs(moved) > fastSwipeThreshold)
            {
                // Content moving left means the user pulled toward the next page.
                LerpToScreen(moved > 0 ? startScreen + 1 : startScreen - 1);
            }
            else
            {
                LerpToScreen(CurrentScreen());
            }
        }
    }

    public void OnDrag(PointerEventData _eventData)
    {
        lerp = false;

        // Drag may start without OnBeginDrag reaching this object, so the first drag frame records
        // the start itself.
        if (startDrag)
        {
            OnBeginDrag(_eventData);
            startDrag = false;
        }
    }
}
