/*
 * Switches a help panel between two preset looks when OnChangeOrientation is called. Grid cell
 * size, content scale and the font size of every listed text come from the landscape fields for
 * Landscape, and from the portrait fields for any other orientation.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HelpPanelOrientationChanger : MonoBehaviour
{
    [SerializeField] public GridLayoutGroup gridLayoutGroup;
    [SerializeField] public RectTransform contentBlock;
    [SerializeField] public List<TextMeshProUGUI> textMeshes;
    [SerializeField] public Vector2 landscapeGridCellSize = new Vector2(640, 300);
    [SerializeField] public Vector2 portraitGridCellSize = new Vector2(640, 300);
    [SerializeField] public int landscapeTextSize = 30;
    [SerializeField] public int portraitTextSize = 30;
    [SerializeField] public Vector3 landscapeDesiredScale = new Vector3(1f, 1f, 1f);
    [SerializeField] public Vector3 portraitDesiredScale = new Vector3(0.6f, 0.6f, 1f);


    private void Start(){}
    /// <summary>
    /// Each value is picked separately from the same test, so all three settings in one call come
    /// from the same orientation's set. An empty textMeshes list only skips the font step.
    /// </summary>
    public void OnChangeOrientation(Orientation _newOrientation)
    {
        gridLayoutGroup.cellSize = _newOrientation == Orientation.Landscape ? landscapeGridCellSize : portraitGridCellSize;
        contentBlock.localScale = _newOrientation == Orientation.Landscape ? landscapeDesiredScale : portraitDesiredScale;
        if (textMeshes.Count > 0)
        {
            foreach (var mesh in textMeshes)
            {
                mesh.fontSize = _newOrientation == Orientation.Landscape ? landscapeTextSize : portraitTextSize;
            }
        }
    }
}
