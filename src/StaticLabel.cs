/*
 * Fills the TextMeshPro text on the same object with the localized string for a serialized key,
 * optionally upper-cased, both at load and in the editor when inspector values change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMeshProUGUI))]
public class StaticLabel : MonoBehaviour
{
    [SerializeField] private SerializableEnumStringKey localizationKey;
    [SerializeField] private bool toUpper;

    private TextMeshProUGUI cachedText;

    private void Awake()
    {
        cachedText = GetComponent<TextMeshProUGUI>();
        UpdateLocalizationString();
    }

    public void OnValidate()
    {
        UpdateLocalizationString();
    }

    void UpdateLocalizationString()
    {
        var str = LocalizationProvider.GetString(localizationKey.Value);

        if (toUpper)
        {
            str = str.ToUpper();
        }

        // OnValidate can run before Awake has cached the component.
        if (cachedText != null)
        {
            cachedText.text = str;
        }
    }
}
