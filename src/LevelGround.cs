/*
 * Builds the level grid for a game mode. Init clones the first SetQuadrats template once per map
 * cell under mapHolder, places the clones with anchors, destroys the template, and fills each cell
 * with a randomly chosen quadrant prefab from ResourcesManager. It then hands a grid of move
 * points to the callback and initializes the four border walls. Start records the top-left
 * marker's coordinates, which GetPointsPositions reads, so Init relies on Start having run first;
 * otherwise the field defaults are used.
 */
using CreativeSpore.SuperTilemapEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelGround : MonoBehaviour
{
    [SerializeField]
    private List<Transform> SetQuadrats;
    [SerializeField]
    private Transform topLeftPosition;
    [SerializeField]
    private Transform topLeftPositionXMove;
    [SerializeField]
    private Transform topLeftPositionYMove;
    [SerializeField]
    private Transform mapHolder;
    [SerializeField]
    private RectTransform rectTr;
    [SerializeField]
    private RectTransform gamemodeRect;
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private WallObstacle TopBoxCollider;
    [SerializeField]
    private WallObstacle BottomBoxCollider;
    [SerializeField]
    private WallObstacle LeftBoxCollider;
    [SerializeField]
    private WallObstacle RightBoxCollider;

    public Vector3 TopLeftPositionDelata;
    public Vector3 TopLeftLocalPositionDelata;
    public float topLeftX = -764.6f;
    public float topLeftY = 435.2f;
    public float topLeftLocalX = -764.6f;
    public float topLeftLocalY = 435.2f;

    IGameModeSetting settings;
    readonly Vector3 initialPosition = Vector3.zero;
    /// <summary>
    /// Width and negative height of the whole map. For example, quadrant size 10 on a 3×2 map gives
    /// (0, 0, 720, -480). It reads settings, so it is only usable after Init.
    /// </summary>
    public Vector4 Bounds
    {
        get
        {
            return new Vector4(0, 0, settings.GetQuadrantsSize * 24 * settings.MapSize.x, -settings.GetQuadrantsSize * 24 * settings.MapSize.y);
        }
    }

    List<TilemapGroup> tilemaps = new List<TilemapGroup>();

    private void Start()
    {
        topLeftX = topLeftPosition.position.x;
        topLeftY = topLeftPosition.position.y;
        topLeftLocalX = topLeftPosition.localPosition.x;
        topLeftLocalY = topLeftPosition.localPosition.y;
        // Offset from the top-left marker to the two marker transforms placed along x and along y.
        TopLeftPositionDelata = new Vector3(topLeftPositionXMove.position.x - topLeftPosition.position.x, topLeftPositionYMove.position.y - topLeftPosition.position.y);
    }
    public void Init(IGameModeSetting _settings, Callbacks.GameInitedCallbackCallback _movepointsCallback)
    {
        settings = _settings;

        // Both rects get the side length of one cell, which the anchors below use as their unit.
        rectTr.sizeDelta = gamemodeRect.sizeDelta = new Vector2(settings.GetQuadrantsSize * 24, settings.GetQuadrantsSize * 24);
        bgImage.overrideSprite = settings.CurrentLevelSetup.BGImage;
        for (int i = 0; i < (int)_settings.MapSize.x; i++)
        {
            for (int j = 0; j < (int)_settings.MapSize.y; j++)
            {
                var go = Instantiate(SetQuadrats[0], mapHolder);
                go.name = string.Format("{0}.{1}", i, j);
                RectTransform tr = go.GetComponent<RectTransform>();
                // Cell (i, j) spans anchors (i, -j) to (i+1, -j+1), so columns run to the right
                // and rows run downward. Cell (2, 1), for instance, covers (2, -1) to (3, 0).
                tr.anchorMin = new Vector2(i, j * -1);
                tr.anchorMax = new Vector2(i + 1, j * -1 + 1);
                SetQuadrats.Add(tr);
            }
        }
        // The template sits at index 0 until here; removing it leaves only the cloned cells for
        // the fill loop below.
        Destroy(SetQuadrats[0].gameObject);
        SetQuadrats.RemoveAt(0);
        foreach (Transform setTilemapTransform in SetQuadrats)
        {
            // Integer Random.Range excludes its upper bound, so the setup index lies between 1 and
            // MapSetupsCount inclusive.
            var map = Instantiate(ResourcesManager.GetSetLevelQuadrant(settings.CurrentLevelSetup.Name, UnityEngine.Random.Range(0, settings.CurrentLevelSetup.MapSetupsCount) + 1), setTilemapTransform);
            map.transform.localPosition = initialPosition;
            tilemaps.Add(map.GetComponent<TilemapGroup>());
        }
        if (_movepointsCallback != null)
        {
            _movepointsCallback(GetPointsPositions(_settings, _settings.GetQuadrantsSize), _settings);
        }
        SetLevelColliders(_settings);
    }

    private void SetLevelColliders(IGameModeSetting _settings)
    {
        TopBoxCollider.Init(_settings.GetQuadrantsSize * 24, _settings.MapSize, settings.CurrentLevelSetup.ImagesToSetupTop, settings.CurrentLevelSetup.BORDER_TOP);
        BottomBoxCollider.Init(_settings.GetQuadrantsSize * 24, _settings.MapSize, settings.CurrentLevelSetup.ImagesToSetupBottom, settings.CurrentLevelSetup.BORDER_BOTTOM);
        // Only the top and bottom walls receive decoration image lists; the side walls get null.
        LeftBoxCollider.Init(_settings.GetQuadrantsSize * 24, _settings.MapSize, null, settings.CurrentLevelSetup.BORDER_LEFT);
        RightBoxCollider.Init(_settings.GetQuadrantsSize * 24, _settings.MapSize, null, settings.CurrentLevelSetup.BORDER_RIGHT);
    }
    /// <summary>
    /// Returns a grid of corner points sized (width count + 1) by (height count + 1). Starting from
    /// topLeftLocalX and topLeftLocalY, x grows by _cellSize per column and y shrinks by _cellSize
    /// per row, so 2×2 quadrants give 3×3 points. Init passes the raw quadrant size here, not that
    /// size times 24.
    /// </summary>
    Vector2[][] GetPointsPositions(IGameModeSetting _setting, float _cellSize)
    {
        Vector2[][] result = new Vector2[_setting.GetQuadrantsWidthCount + 1][];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = new Vector2[_setting.GetQuadrantsHeightCount + 1];
            for (int j = 0; j < result[i].Length; j++)
            {
                result[i][j] = new Vector2(topLeftLocalX + _cellSize * i, topLeftLocalY - _cellSize * j);
            }
        }
        return result;
    }
}
