// Stand-in for the Unity engine's UI layout components (UnityEngine.UI): LayoutGroup,
// GridLayoutGroup, LayoutElement, AspectRatioFitter and CanvasScaler keep their settings; no layout
// pass runs here, so children keep the positions and sizes they are given.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset paddingOffset = new RectOffset();
        [SerializeField] private TextAnchor alignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return paddingOffset; } set { paddingOffset = value; } }

        public TextAnchor childAlignment { get { return alignment; } set { alignment = value; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 cell = new Vector2(100f, 100f);
        [SerializeField] private Vector2 gap = Vector2.zero;
        [SerializeField] private int count = 2;

        public Vector2 cellSize { get { return cell; } set { cell = value; } }

        public Vector2 spacing { get { return gap; } set { gap = value; } }

        public int constraintCount { get { return count; } set { count = Mathf.Max(1, value); } }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float minimumWidth = -1f;
        [SerializeField] private float minimumHeight = -1f;

        /// <summary>-1 when unset.</summary>
        public virtual float minWidth { get { return minimumWidth; } set { minimumWidth = value; } }

        public virtual float minHeight { get { return minimumHeight; } set { minimumHeight = value; } }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        [SerializeField] private AspectMode mode = AspectMode.None;
        [SerializeField] private float ratio = 1f;

        public AspectMode aspectMode { get { return mode; } set { mode = value; } }

        /// <summary>Width divided by height.</summary>
        public float aspectRatio { get { return ratio; } set { ratio = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private Vector2 resolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution { get { return resolution; } set { resolution = value; } }
    }
}
