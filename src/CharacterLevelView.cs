/*
 * Displays a character's level and its duplicate progress as a slider and a "current/needed" text.
 * Once the level reaches PublicVariables.MAX_CHARACTER_LEVEL_UI, both switch to a full bar and a
 * localized max label. Set Level first, because both duplicate setters and the text read the
 * stored level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterLevelView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private Slider dublicatesSlider;
    [SerializeField] private TextMeshProUGUI dublicatesText;

    private int level;
    private int needDublicates;
    private int currentDublicates;

    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            levelText.text = level.ToString();
        }
    }

    public int NeedDublicates
    {
        set
        {
            // At the max level this also forces the current count up to the requirement, so the
            // bar shows full.
            needDublicates = value;
            if (level >= PublicVariables.MAX_CHARACTER_LEVEL_UI) //если установлен последний уровень, мы должны показывать полный прогресс
            {
                dublicatesSlider.maxValue = needDublicates;
                dublicatesSlider.value = currentDublicates = needDublicates;
            }
            dublicatesSlider.maxValue = needDublicates;
            RefreshDublicatesText();
        }
    }

    public int CurrentDublicates
    {
        set
        {
            // Below the max level the value is shown as given: 3 with 10 needed puts the slider at
            // 3 of 10 and the text at 3/10. At the max level the passed value is ignored.
            currentDublicates = value;
            if (level >= PublicVariables.MAX_CHARACTER_LEVEL_UI) //если установлен последний уровень, мы должны показывать полный прогресс
            {
                currentDublicates = needDublicates;
            }
            dublicatesSlider.value = currentDublicates;
            RefreshDublicatesText();
        }
    }

    private void RefreshDublicatesText()
    {
        if (level < PublicVariables.MAX_CHARACTER_LEVEL_UI)
        {
            dublicatesText.text = string.Format("{0}/{1}", currentDublicates, needDublicates);
        }
        else
        {
            dublicatesText.text = LocalizationProvider.GetString(StringKey.LEVEL_UPGRADE_MAX);
        }
    }
}
