using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a ScrollRect so that a target inside its content ends up in the middle of the viewport,
/// as far as the scroll range allows.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollRectEnsureVisible : MonoBehaviour
{
    /// <summary>
    /// Slide time after the one-frame delay; tutorial steps show their highlight 0.2 s after asking.
    /// </summary>
    private const float CENTER_TIME = 0.15f;

    private ScrollRect scroll;

    private Coroutine centering;

    public ScrollRect Scroll
    {
        get
        {
            if (scroll == null)
            {
                scroll = GetComponent<ScrollRect>();
            }
            return scroll;
        }
    }

    /// <summary>
    /// Waits a frame so layout settles, then slides the target to the centre, or jumps there when
    /// _immediate.
    /// </summary>
    public void CenterOnTargerDelay(RectTransform _target, bool _immediate)
    {
        if (centering != null)
        {
            StopCoroutine(centering);
        }
        centering = StartCoroutine(CenterOnTarget(_target, _immediate));
    }

    private IEnumerator CenterOnTarget(RectTransform _target, bool _immediate)
    {
        yield return null;

        if (_target != null)
        {
            Vector2 from = Scroll.normalizedPosition;
            Vector2 to = CenteredPosition(_target);
            for (float time = 0f; !_immediate && time < CENTER_TIME; time += Time.deltaTime)
            {
                Scroll.normalizedPosition = Vector2.Lerp(from, to, time / CENTER_TIME);
                yield return null;
            }
            Scroll.normalizedPosition = to;
        }
        centering = null;
    }

    /// <summary>
    /// Normalized position that puts the target's centre on the viewport's centre, clamped to the
    /// scroll range; an axis that does not scroll keeps its position.
    /// </summary>
    private Vector2 CenteredPosition(RectTransform _target)
    {
        RectTransform content = Scroll.content;
        RectTransform view = Scroll.viewport != null ? Scroll.viewport : (RectTransform)Scroll.transform;
        Rect viewRect = view.rect;
        Rect contentRect = content.rect;

        // Measured in the viewport's space, of which the content is a child.
        Vector2 targetCenter = view.InverseTransformPoint(_target.TransformPoint(_target.rect.center));
        Vector2 contentMin = (Vector2)content.localPosition + contentRect.min + (viewRect.center - targetCenter);
        Vector2 hidden = contentRect.size - viewRect.size;

        Vector2 position = Scroll.normalizedPosition;
        if (Scroll.horizontal && hidden.x > 0f)
        {
            position.x = Mathf.Clamp01((viewRect.xMin - contentMin.x) / hidden.x);
        }
        if (Scroll.vertical && hidden.y > 0f)
        {
            position.y = Mathf.Clamp01((viewRect.yMin - contentMin.y) / hidden.y);
        }
        return position;
    }
}
