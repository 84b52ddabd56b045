// Stand-in for the Unity engine's UI ScrollRect (UnityEngine.UI): the normalized scroll position
// moves the content inside the viewport (0 = left/bottom edge, 1 = right/top edge, content a child
// of the viewport); a drag moves the content by the pointer delta; onValueChanged fires when the
// position is set or dragged and, checked in LateUpdate, when the content was moved otherwise. While
// the content fits the viewport the set position is only kept. No inertia or elastic animation.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform contentRect;
        [SerializeField] private RectTransform viewportRect;
        [SerializeField] private bool horizontalScroll = true;
        [SerializeField] private bool verticalScroll = true;
        [SerializeField] private MovementType movement = MovementType.Elastic;
        [SerializeField] private float elasticityValue = 0.1f;
        [SerializeField] private float sensitivity = 1f;
        /// <summary>
        /// The scrollbars are only stored. Unity moves them with the content and lets them drive
        /// it; this stub does neither.
        /// </summary>
        [SerializeField] private Scrollbar horizontalBar;
        [SerializeField] private Scrollbar verticalBar;
        [SerializeField] private ScrollRectEvent changed = new ScrollRectEvent();

        private Vector2 keptPosition;
        private Vector2 reportedPosition;

        public RectTransform content { get { return contentRect; } set { contentRect = value; } }

        public RectTransform viewport { get { return viewportRect; } set { viewportRect = value; } }

        public bool horizontal { get { return horizontalScroll; } set { horizontalScroll = value; } }

        public bool vertical { get { return verticalScroll; } set { verticalScroll = value; } }

        public MovementType movementType { get { return movement; } set { movement = value; } }

        public float elasticity { get { return elasticityValue; } set { elasticityValue = value; } }

        public float scrollSensitivity { get { return sensitivity; } set { sensitivity = value; } }

        public Scrollbar horizontalScrollbar { get { return horizontalBar; } set { horizontalBar = value; } }

        public Scrollbar verticalScrollbar { get { return verticalBar; } set { verticalBar = value; } }

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return changed ?? (changed = new ScrollRectEvent()); }
            set { changed = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetPosition(true); }
            set
            {
                SetPosition(value, true);
                // This stub reports the new position at once. Unity only moves the content here
                // and fires onValueChanged in its next LateUpdate.
                ReportPosition();
            }
        }

        public float verticalNormalizedPosition
        {
            get { return GetPosition(false); }
            set
            {
                SetPosition(value, false);
                ReportPosition();
            }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetPosition(true), GetPosition(false)); }
            set
            {
                SetPosition(value.x, true);
                SetPosition(value.y, false);
                ReportPosition();
            }
        }

        public void StopMovement() => velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            velocity = Vector2.zero;
        }

        /// <summary>Moves the content by the drag delta on the enabled axes, kept within the
        /// viewport unless Unrestricted.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || contentRect == null)
            {
                return;
            }
            Vector2 delta = eventData.delta;
            contentRect.localPosition += new Vector3(horizontalScroll ? delta.x : 0f, verticalScroll ? delta.y : 0f, 0f);
            // Elastic is clamped here just like Clamped. Unity lets elastic content be dragged
            // past the edge with a shrinking offset and then springs it back.
            if (movement != MovementType.Unrestricted)
            {
                SetPosition(Mathf.Clamp01(GetPosition(true)), true);
                SetPosition(Mathf.Clamp01(GetPosition(false)), false);
            }
            ReportPosition();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        protected virtual void LateUpdate()
        {
            ReportPosition();
        }

        private RectTransform ViewRect => viewportRect != null ? viewportRect : (RectTransform)transform;

        /// <summary>How far the content reaches past the viewport along an axis.</summary>
        private float Hidden(bool x)
        {
            if (contentRect == null)
            {
                return 0f;
            }
            Rect view = ViewRect.rect;
            Rect inner = contentRect.rect;
            return x ? inner.width - view.width : inner.height - view.height;
        }

        private float GetPosition(bool x)
        {
            float hidden = Hidden(x);
            // While the content fits, this stub returns the last value set. Unity returns 1 when
            // the content's left or bottom edge lies past the viewport's, else 0.
            if (hidden <= 0f)
            {
                return x ? keptPosition.x : keptPosition.y;
            }
            Vector3 at = contentRect.localPosition;
            Rect view = ViewRect.rect;
            Rect inner = contentRect.rect;
            return x ? (view.xMin - at.x - inner.xMin) / hidden : (view.yMin - at.y - inner.yMin) / hidden;
        }

        private void SetPosition(float value, bool x)
        {
            if (x)
            {
                keptPosition.x = value;
            }
            else
            {
                keptPosition.y = value;
            }
            float hidden = Hidden(x);
            if (hidden <= 0f)
            {
                return;
            }
            Vector3 at = contentRect.localPosition;
            Rect view = ViewRect.rect;
            Rect inner = contentRect.rect;
            if (x)
            {
                at.x = view.xMin - value * hidden - inner.xMin;
            }
            else
            {
                at.y = view.yMin - value * hidden - inner.yMin;
            }
            contentRect.localPosition = at;
        }

        private void ReportPosition()
        {
            Vector2 now = normalizedPosition;
            if (now == reportedPosition)
            {
                return;
            }
            reportedPosition = now;
            onValueChanged.Invoke(now);
        }
    }
}
