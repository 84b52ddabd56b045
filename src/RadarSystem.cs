/*
 * Owns all radar markers in the battle UI and updates them each LateUpdate. Markers live in two
 * lists: regular points under the low-level root, and always-visible points for bosses and minions
 * under the high-level root. Regular points follow the current RadarMode, while each
 * always-visible point shows whenever its own target is off screen. Instance is set in Awake and
 * cleared in OnDestroy, and the root transforms are read from the BattlePanel on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarSystem : MonoBehaviour
{
    #region Static Declarations

    public static RadarSystem Instance = null;

    #endregion


    #region Inspector Variable Declarations

    [SerializeField]
    private Camera cameraCached;

    [SerializeField]
    private RadarMarker radarMarkerPrefab;

    [SerializeField]
    private RadarMarker bossRadarMarkerPrefab;

    [SerializeField]
    private RadarMarker minionRadarMarkerPrefab;

    private Transform radarRootHighLevelTransform;
    private Transform radarRootLowLevelTransform;
    #endregion


    #region Private Variable Declarations

    /// <summary>
    /// Defaults to the close-in mode, which shows at most one regular marker; see the close-in
    /// processing below.
    /// </summary>
    private RadarMode radarMode = RadarMode.ShowOnlyClosеIn;

    private List<RadarMarker> points = new List<RadarMarker>();
	private List<RadarMarker> pointsAlwaysVisible = new List<RadarMarker>();
    #endregion


    #region Public Accessors

    public Camera Camera
    {
        get { return cameraCached; }
    }

    public RadarMode RadarMode
    {
        set { radarMode = value; }
        get { return radarMode; }
    }

    /// <summary>
    /// Fetched from the BattlePanel on first access and cached once non-null, so the panel must
    /// exist before the first marker is added.
    /// </summary>
    public Transform RadarRootHighLevelTransform
    {
        get
        {
            if (radarRootHighLevelTransform != null)
            {
                return radarRootHighLevelTransform;
            }
            radarRootHighLevelTransform = ScreenController.Instance.GetPanel<BattlePanel>().RadarRootHighLevelTransform;
            return radarRootHighLevelTransform;
        }
    }
    public Transform RadarRootLowLevelTransform
    {
        get
        {
            if (radarRootLowLevelTransform != null)
            {
                return radarRootLowLevelTransform;
            }
            radarRootLowLevelTransform = ScreenController.Instance.GetPanel<BattlePanel>().RadarRootLowLevelTransform;
            return radarRootLowLevelTransform;
        }
    }
    #endregion



    protected void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public RadarMarker AddRadarPoint(Color _color, IMarkerHolder _target, RadarMarker _radarPointPrefab)
    {
        return AddPoint(_color, _target, _radarPointPrefab);
    }

    public RadarMarker AddRadarPoint(Color _color, IMarkerHolder _target)
    {
        return AddPoint(_color, _target, radarMarkerPrefab);
    }

    /// <summary>
    /// Snake targets get a holder that follows the snake's head. Bosses get a static holder on the
    /// boss transform and, like minions, go into the always-visible list with their own prefab.
    /// </summary>
    public RadarMarker AddRadarPoint(Color _color, Snake _targetToFolow)
    {
        return AddPoint(_color, new MarkerHolderBaseSnake(_targetToFolow), radarMarkerPrefab);
    }

    public RadarMarker AddMinionRadarPoint(Color _color, Snake _targetToFolow)
    {
        return AddAlwaysVisiblePoint(_color, new MarkerHolderBaseSnake(_targetToFolow), minionRadarMarkerPrefab);
    }

    public RadarMarker AddRadarPoint(Color _color, BaseBoss _targetToFolow)
    {
        return AddAlwaysVisiblePoint(_color, new MarkerHolderStatic(_targetToFolow.Transform), bossRadarMarkerPrefab);
    }

    private RadarMarker AddPoint(Color _color, IMarkerHolder _target, RadarMarker _radarPointSample)
    {
        // Spawned at this object's position, then reparented with worldPositionStays false so it
        // keeps the prefab's local layout; CalculatePosition sets the real anchored position
        // later.
        GameObject go = Instantiate(_radarPointSample.gameObject, transform.position, Quaternion.identity);

        RectTransform goTransform = go.GetComponent<RectTransform>();
        goTransform.SetParent(RadarRootLowLevelTransform, false);

        RadarMarker point = go.GetComponent<RadarMarker>();
        point.InitializeRadarMarker(this, _target, _color);
        points.Add(point);

        return point;
    }

	public RadarMarker AddAlwaysVisiblePoint(Color _color, IMarkerHolder _target, RadarMarker _radarPointSample)
    {
        GameObject go = Instantiate(_radarPointSample.gameObject, transform.position, Quaternion.identity);

        RectTransform goTransform = go.GetComponent<RectTransform>();
        goTransform.SetParent(RadarRootHighLevelTransform, false);

        RadarMarker point = go.GetComponent<RadarMarker>();
        point.InitializeRadarMarker(this, _target, _color);
        pointsAlwaysVisible.Add(point);

        return point;
    }

    /// <summary>
    /// Searches regular points first, then always-visible ones, destroys the first match and stops;
    /// an unknown marker is ignored.
    /// </summary>
    public void RemovePoint(RadarMarker _targetRadarMarker)
    {
        for (int i = 0; i < points.Count; i++)
        {
            RadarMarker point = points[i];
            if (point == _targetRadarMarker)
            {
                points.Remove(point);
                Destroy(point.gameObject);
                return;
            }
        }
		for (int i = 0; i < pointsAlwaysVisible.Count; i++)
        {
            RadarMarker point = pointsAlwaysVisible[i];
            if (point == _targetRadarMarker)
            {
                pointsAlwaysVisible.Remove(point);
                Destroy(point.gameObject);
                return;
            }
        }
    }

    public void RemoveAllMarkers()
    {
		if (points.Count > 0) 
		{
			// Walks backwards so removals do not shift entries not yet visited. Entries already
			// destroyed compare equal to null under Unity's equality and are skipped, and Clear
			// then drops them.
			for (int i = points.Count - 1; i >= 0; i--) 
			{
				RadarMarker point = points [i];
				if (point != null && point.gameObject != null) 
				{
					points.Remove (point);
					Destroy (point.gameObject);
				}
			}
		}
        points.Clear();

		if (pointsAlwaysVisible.Count > 0) 
		{
			for (int i = pointsAlwaysVisible.Count - 1; i >= 0; i--) 
			{
				RadarMarker point = pointsAlwaysVisible [i];
				if (point != null && point.gameObject != null) 
				{
					pointsAlwaysVisible.Remove (point);
					Destroy (point.gameObject);
				}
			}
		}
        pointsAlwaysVisible.Clear();
    }

    /// <summary>
    /// Runs in LateUpdate so markers use target positions after this frame's Update movement; any
    /// unlisted mode falls back to show-all.
    /// </summary>
    private void LateUpdate()
    {
        switch (radarMode)
        {
            case RadarMode.ShowAll:
                ProcessRadarModeShowAll();
                break;
            case RadarMode.ShowOnlyClosеIn:
                ProcessRadarModeShowOnlyClosеIn();
                break;
            default:
                ProcessRadarModeShowAll();
                break;
        }
    }

    /// <summary>
    /// Each marker computes its position, then shows itself only if it is off screen and enabled.
    /// </summary>
    private void ProcessRadarModeShowAll()
    {
        for (int i = 0; i < points.Count; i++)
        {
            RadarMarker point = points[i];
            point.CalculatePosition();
            point.UpdateMarkerVisibility();
        }
		for (int i = 0; i < pointsAlwaysVisible.Count; i++)
        {
            RadarMarker point = pointsAlwaysVisible[i];
            point.CalculatePosition();
            point.UpdateMarkerVisibility();
        }
    }

    private void ProcessRadarModeShowOnlyClosеIn()
    {
        bool isAnyPointInside = false;

        // Stops at the first regular marker that does not need showing, meaning it is on screen,
        // disabled or without a camera; that marker counts as inside. If nothing stops the loop,
        // all positions and distances are current.
        for (int i = 0; i < points.Count; i++)
        {
            RadarMarker point = points[i];
            point.CalculatePosition();
            if (!point.IsMarkerNeedShow)
            {
                isAnyPointInside = true;
                break;
            }
        }

        // Every regular marker is hidden, so while any target is inside, none of them shows.
        HideAllMarkers();

        // Otherwise only the marker closest to the viewport centre is shown; squared distances of
        // 0.5 and 0.3 select the second. Show is called directly, which bypasses the enabled flag.
        if (!isAnyPointInside && points.Count > 0)
        {
            float closestSqrMagnitude = float.MaxValue;
            int index = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].SqrMagnitudeToCameraCenter < closestSqrMagnitude) {
                    closestSqrMagnitude = points[i].SqrMagnitudeToCameraCenter;
                    index = i;
                }
            }
            points[index].Show();
        }

		// Always-visible markers are handled as in show-all mode, independent of the regular
		// markers.
		for (int i = 0; i < pointsAlwaysVisible.Count; i++)
        {
            RadarMarker point = pointsAlwaysVisible[i];
            point.CalculatePosition();
            point.UpdateMarkerVisibility();
        }
    }

    /// <summary>
    /// Hide all points.
    /// </summary>
    private void HideAllMarkers()
    {
        for (int i = 0; i < points.Count; i++)
        {
            RadarMarker point = points[i];
            point.Hide();
        }
    }

}
