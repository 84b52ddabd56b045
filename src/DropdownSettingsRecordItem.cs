/*
 * Shows one editable field as a label, an input field and a dropdown of allowed values, and
 * reports the chosen text through a callback set in Init. Picking a dropdown entry copies its
 * caption into the input field and forwards it. Finishing an edit in the input field forwards the
 * typed text directly, so values outside the list can still be entered. Listeners are attached in
 * Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DropdownSettingsRecordItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI fieldName = null;
    [SerializeField]
    private TMP_InputField fieldValue = null;
    [SerializeField]
    private Dropdown possibleDropdown = null;

    private Action<string> onValueChanged;

    void Awake()
    {
        fieldValue.onEndEdit.AddListener(OnEndEditEvent);
        possibleDropdown.onValueChanged.AddListener(OnEndEditDropdownEvent);
    }
    void OnDestroy()
    {
        fieldValue.onEndEdit.RemoveListener(OnEndEditEvent);
        possibleDropdown.onValueChanged.RemoveListener(OnEndEditDropdownEvent);
    }

    public void Init(string _fieldName, string _fieldValue, Action<string> _onValueChanged, List<string> dropdownOptions)
    {
        fieldName.text = _fieldName;
        possibleDropdown.ClearOptions();
        possibleDropdown.AddOptions(dropdownOptions);
        // Finds the current value among the options. If it is absent, the dropdown falls back to
        // the first entry while the input field still shows the actual value.
        int index = dropdownOptions.FindIndex((a) => { return a.Equals(_fieldValue); });
        // Clearing the callback first means the dropdown's change event, raised by the value
        // assignment below, cannot write the preselected option back to the model.
        onValueChanged = null;
        possibleDropdown.value = index >= 0 ? index : 0;
        fieldValue.text = _fieldValue;
        onValueChanged = _onValueChanged;
    }
    public void Init(string _fieldName, string _fieldValue, Action<string> _onValueChanged, List<string> dropdownOptions, Color color)
    {
        fieldName.text = _fieldName;
        possibleDropdown.ClearOptions();
        possibleDropdown.AddOptions(dropdownOptions);
        int index = dropdownOptions.FindIndex((a) => { return a.Equals(_fieldValue); });
        onValueChanged = null;
        possibleDropdown.value = index >= 0 ? index : 0;
        fieldValue.text = _fieldValue;
        fieldValue.textComponent.color = color;
        onValueChanged = _onValueChanged;
    }

    private void OnEndEditDropdownEvent(int _newValue)
    {
        fieldValue.text = possibleDropdown.captionText.text;
        OnEndEditEvent(fieldValue.text);
    }
    private void OnEndEditEvent(string _newValue)
    {
        // Ignores edits that arrive before Init has set a callback.
        if (onValueChanged != null)
        {
            onValueChanged.Invoke(_newValue);
        }
    }
}
