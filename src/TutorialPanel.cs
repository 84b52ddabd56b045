using TMPro;
using UnityEngine;

/// <summary>
/// The tutorial overlay: a text box in one of two layouts, optionally a frame with an arrow over
/// the control to use, or a swipe hint. A tap closes the panel first, then calls back, so the
/// next step already sees the panel gone. The panel never presses the highlighted control; the
/// callbacks do.
/// </summary>
public class TutorialPanel : BasePanel
{
    /// <summary>
    /// Gap between the frame and the arrow, and the length of one swipe-hint stroke in seconds.
    /// </summary>
    private const float ARROW_GAP = 20f;
    private const float GESTURE_SECONDS = 1f;

    [SerializeField] private GameObject stateABox;
    [SerializeField] private TextMeshProUGUI stateAText;
    [SerializeField] private GameObject stateBBox;
    [SerializeField] private TextMeshProUGUI stateBText;
    /// <summary>
    /// Frame put over the target; anchors collapsed to a point, its button calls OnHighlightTap.
    /// </summary>
    [SerializeField] private RectTransform highlightFrame;
    /// <summary>
    /// Child of the frame, centred, drawn pointing down.
    /// </summary>
    [SerializeField] private RectTransform arrow;
    /// <summary>
    /// Hand icon moved back and forth along the swipe direction.
    /// </summary>
    [SerializeField] private RectTransform gesture;
    [SerializeField] private float gestureDistance = 150f;

    private Callbacks.EmptyCallback onDone;
    private RectTransform target;
    private ArrowPosition arrowPosition;
    private bool waitForTap;
    private bool gestureMode;
    private Vector2 gestureDirection;
    private string text;
    private TutorialState state;
    private float revealTime;
    private bool revealed;

    protected override void Awake()
    {
        base.Awake();
        // The back key must not drop a tutorial step.
        blockInputClose = true;
    }

    /// <summary>
    /// Text only; any tap goes on. _onDone may be null (the step ends by other means).
    /// </summary>
    public void Init(string text, Callbacks.EmptyCallback _onDone, TutorialState _state)
    {
        Setup(text, _state, _onDone, null, ArrowPosition.None, false, 0f);
    }

    /// <summary>
    /// Highlights _target after _delay seconds (time for the screen under it to settle). With
    /// _waitForTap only a tap on the frame goes on, else any tap.
    /// </summary>
    public void Init(GameObject _target, Callbacks.EmptyCallback _onTap, ArrowPosition _arrow, TutorialState _state, bool _waitForTap, float _delay = 0.2f, string text = null)
    {
        Setup(text, _state, _onTap, _target.GetComponent<RectTransform>(), _arrow, _waitForTap, _delay);
    }

    /// <summary>
    /// Swipe hint; taps are ignored, the step closes the panel once the swipe comes.
    /// </summary>
    public void InitWithGesture(string text, TutorialState _state, Vector2 _direction)
    {
        Setup(text, _state, null, null, ArrowPosition.None, true, 0f);
        gestureMode = true;
        gestureDirection = _direction;
        gesture.gameObject.SetActive(true);
    }

    /// <summary>
    /// Tap anywhere on the panel.
    /// </summary>
    public void OnTap()
    {
        if (!waitForTap)
        {
            Finish();
        }
    }

    /// <summary>
    /// Tap on the highlight frame.
    /// </summary>
    public void OnHighlightTap()
    {
        if (!gestureMode)
        {
            Finish();
        }
    }

    private void Setup(string _text, TutorialState _state, Callbacks.EmptyCallback _onDone, RectTransform _target, ArrowPosition _arrow, bool _waitForTap, float _delay)
    {
        text = _text;
        state = _state;
        onDone = _onDone;
        target = _target;
        arrowPosition = _arrow;
        waitForTap = _waitForTap;
        gestureMode = false;
        revealTime = Time.time + _delay;
        revealed = false;

        stateABox.SetActive(false);
        stateBBox.SetActive(false);
        highlightFrame.gameObject.SetActive(false);
        gesture.gameObject.SetActive(false);
        if (_delay <= 0f)
        {
            Reveal();
        }
    }

    private void Reveal()
    {
        revealed = true;
        bool hasText = !string.IsNullOrEmpty(text);
        stateABox.SetActive(hasText && state == TutorialState.StateA);
        stateBBox.SetActive(hasText && state == TutorialState.StateB);
        stateAText.text = text;
        stateBText.text = text;
        if (target != null)
        {
            highlightFrame.gameObject.SetActive(true);
            PlaceHighlight();
        }
    }

    /// <summary>
    /// Waits out the delay, keeps the frame on its target (the map may still be scrolling) and
    /// moves the swipe hint.
    /// </summary>
    private void LateUpdate()
    {
        if (!revealed)
        {
            if (Time.time >= revealTime)
            {
                Reveal();
            }
            return;
        }
        if (target != null)
        {
            PlaceHighlight();
        }
        if (gestureMode)
        {
            float phase = Time.time % GESTURE_SECONDS / GESTURE_SECONDS;
            gesture.anchoredPosition = gestureDirection * (gestureDistance * (phase - 0.5f));
        }
    }

    private void PlaceHighlight()
    {
        Rect rect = target.rect;
        highlightFrame.position = target.TransformPoint(rect.center);
        highlightFrame.sizeDelta = rect.size;

        arrow.gameObject.SetActive(arrowPosition != ArrowPosition.None);
        float halfWidth = rect.width * 0.5f + ARROW_GAP;
        float halfHeight = rect.height * 0.5f + ARROW_GAP;
        switch (arrowPosition)
        {
            case ArrowPosition.Left:
                SetArrow(new Vector2(-halfWidth, 0f), 90f);
                break;
            case ArrowPosition.Right:
                SetArrow(new Vector2(halfWidth, 0f), -90f);
                break;
            case ArrowPosition.Bottom:
                SetArrow(new Vector2(0f, -halfHeight), 180f);
                break;
            case ArrowPosition.Top:
                SetArrow(new Vector2(0f, halfHeight), 0f);
                break;
            case ArrowPosition.CenterTop:
                // Points down at the middle of the target itself.
                SetArrow(Vector2.zero, 0f);
                break;
        }
    }

    private void SetArrow(Vector2 _position, float _angle)
    {
        arrow.anchoredPosition = _position;
        arrow.localRotation = Quaternion.Euler(0f, 0f, _angle);
    }

    /// <summary>
    /// Leaves the stack before calling back, and only once; taps before the highlight shows are
    /// ignored.
    /// </summary>
    private void Finish()
    {
        if (!revealed)
        {
            return;
        }
        Callbacks.EmptyCallback callback = onDone;
        onDone = null;
        revealed = false;
        Close();
        if (callback != null)
        {
            callback();
        }
    }
}
