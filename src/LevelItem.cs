/*
 * Shows a star rating by giving each placeholder image the enabled or disabled sprite, refreshed
 * whenever Level is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelItem : MonoBehaviour
{
    [SerializeField] private Sprite starEnabled;
    [SerializeField] private Sprite starDisabled;
    [SerializeField] private List<Image> starPlaceHolder;


    private int level;

    public int Level
    {
        get => level;
        set
        {
            // Values above the star count are clamped: 5 with three placeholders stores 3 and
            // lights all three. Negative values are kept and light none.
            if (value > starPlaceHolder.Count)
                level = starPlaceHolder.Count;
            else
                level = value;

            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        for (int i = 0; i < starPlaceHolder.Count; i++)
        {
            if (i < level)
                starPlaceHolder[i].sprite = starEnabled;
            else
                starPlaceHolder[i].sprite = starDisabled;
        }
    }
}
