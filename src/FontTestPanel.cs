/*
 * Applies the slider's value as the font size of each listed TextMeshPro label whenever
 * OnChangeSliderValue is called.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FontTestPanel : BasePanel {
    [SerializeField] private List<TextMeshProUGUI> fontList;
    [SerializeField] private Slider slider;

    public void OnChangeSliderValue() {
        float fontSize = slider.value;
        foreach(TextMeshProUGUI label in fontList) {
            label.fontSize = fontSize;
        }
    }
}
