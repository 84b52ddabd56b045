/*
 * Places a UI marker for a world target on the border of the root canvas when that target lies
 * outside the camera's view. RadarSystem creates each marker and calls InitializeRadarMarker. Each
 * frame it calls CalculatePosition, then either UpdateMarkerVisibility or Show and Hide directly.
 * CalculatePosition converts the target to canvas coordinates centred on the middle, flags the
 * marker when the target is past the inset border, and clamps it to that border. When the camera
 * exists but the holder returns no transform, the marker removes itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class RadarMarker : MonoBehaviour
{
    #region Inspector Variable Declarations

    [SerializeField]
    private Vector2 _offset;


    [SerializeField]
    private UnityEngine.UI.Image markerPicture;

    #endregion


    #region Private Variable Declarations
    private IMarkerHolder markerHolder;
    private RectTransform rectTransformCached;
    private RectTransform rootCanvasCached;
    private CanvasRenderer[] renderers;

    private RadarSystem radarSystem;

    private bool isMarkerNeedShow;

    private bool isMarkerEnabled = true;
    #endregion


    #region public fields
    public IMarkerHolder MarkerHolder
    {
        get { return markerHolder; }
    }

    /// <summary>
    /// A cleared flag makes IsMarkerNeedShow false even when the target is off screen, so
    /// UpdateMarkerVisibility hides the marker.
    /// </summary>
    public bool IsMarkerEnabled
    {
        set { isMarkerEnabled = value; }
    }

    public bool IsMarkerNeedShow
    {
        get { return isMarkerNeedShow && isMarkerEnabled; }
    }

    private float sqrMagnitudeToCameraCenter;
    public float SqrMagnitudeToCameraCenter
    {
        get { return sqrMagnitudeToCameraCenter; }
    }
    #endregion


    public void InitializeRadarMarker(RadarSystem _radarSystem, IMarkerHolder _markerHolder, Color _color)
    {
        radarSystem = _radarSystem;
        markerHolder = _markerHolder;

        isMarkerEnabled = true;

        // If the target carries an IRadarMarker component, its icon replaces the prefab sprite.
        if (markerHolder.GetHolderTransform.GetComponent<IRadarMarker>() != null)
        {
            markerPicture.sprite = markerHolder.GetHolderTransform.GetComponent<IRadarMarker>().Icon;
        }
    }

    private void Awake()
    {
        rectTransformCached = GetComponent<RectTransform>();
        // Requires UIRoot.Instance to exist when this marker wakes, because the size of its
        // RectTransform defines the marker area.
        rootCanvasCached = UIRoot.Instance.GetComponent<RectTransform>();
        renderers = GetComponentsInChildren<CanvasRenderer>();
        deltaSize= rootCanvasCached.sizeDelta;
        bounds = new Vector2(deltaSize.x * 0.5f, deltaSize.y * 0.5f);
    }

    private Vector2 viewPort;
	private Vector2 uiPos;
    private Vector2 bounds;
    private Vector2 deltaSize;
    public void CalculatePosition()
    {
        isMarkerNeedShow = false;
        // These defaults stay in effect when the camera is missing, so such a marker counts as not
        // needing display and as farthest from the centre.
        sqrMagnitudeToCameraCenter = float.MaxValue;

        if (radarSystem.Camera == null)
        {
            return;
        }

        if (markerHolder.GetHolderTransform == null)
        {
            radarSystem.RemovePoint(this);
            return;
        }

        viewPort = radarSystem.Camera.WorldToViewportPoint(markerHolder.GetHolderTransform.position);

        // Measured from the viewport centre.
        sqrMagnitudeToCameraCenter = (viewPort - new Vector2(0.5f, 0.5f)).sqrMagnitude;

		// Maps viewport 0..1 to canvas units centred on the middle; on a 1920x1080 canvas,
		// viewport (0.75, 0.5) becomes (480, 0).
		uiPos = new Vector2(
                    (viewPort.x * rootCanvasCached.sizeDelta.x) - (rootCanvasCached.sizeDelta.x * 0.5f),
                    (viewPort.y * rootCanvasCached.sizeDelta.y) - (rootCanvasCached.sizeDelta.y * 0.5f)
        );

        if (IsMarkerOffScreen(uiPos))
        {
            isMarkerNeedShow = true;
        }
        else
        {
            isMarkerNeedShow = false;
        }

        deltaSize = rootCanvasCached.sizeDelta;
        bounds.Set(deltaSize.x * 0.5f, deltaSize.y * 0.5f);

        // Clamps to the same inset border that IsMarkerOffScreen uses: with a 50-wide marker and
        // an x offset of 10 on that canvas, x stays within -900..900, so 1344 becomes 900.
        Vector3 newPosition = new Vector3(Mathf.Clamp(uiPos.x, -bounds.x + rectTransformCached.sizeDelta.x + _offset.x, bounds.x - (rectTransformCached.sizeDelta.x + _offset.x)), Mathf.Clamp(uiPos.y, -bounds.y + rectTransformCached.sizeDelta.y + _offset.y, bounds.y - (rectTransformCached.sizeDelta.y + _offset.y)), 0.0f);
        rectTransformCached.anchoredPosition3D = newPosition;
        rectTransformCached.localRotation = Quaternion.identity;
    }

    public void UpdateMarkerVisibility()
    {
        if (IsMarkerNeedShow)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        // Visibility changes through renderer alpha, so the GameObject stays active; only the
        // renderers found in Awake are affected.
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                CanvasRenderer renderer = renderers[i];
                renderer.SetAlpha(1);
            }
        }
    }

    public void Hide()
    {
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                CanvasRenderer renderer = renderers[i];
                renderer.SetAlpha(0);
            }
        }
    }

    private bool IsMarkerOffScreen(Vector3 _uiPos)
    {
        // Bounds are recomputed from the current canvas size, so a resized canvas is taken into
        // account.
        deltaSize = rootCanvasCached.sizeDelta;
        bounds.Set(deltaSize.x * 0.5f, deltaSize.y * 0.5f);

        return _uiPos.x < (-bounds.x + (rectTransformCached.sizeDelta.x + _offset.x)) ||
               _uiPos.x > (bounds.x - (rectTransformCached.sizeDelta.x + _offset.x)) ||
               _uiPos.y < (-bounds.y + (rectTransformCached.sizeDelta.y + _offset.y)) ||
               _uiPos.y > (bounds.y - (rectTransformCached.sizeDelta.y + _offset.y));
    }

    public void SetColor(Color _color)
    {
    }

    public void SetMarkerPicture(Sprite _picture)
    {
        this.markerPicture.sprite = _picture;
    }
}
