/*
 * Binds one label and one input field to a callback. Init sets both texts and the callback, and
 * each time editing ends, the input field's text is passed to that callback. The listener is
 * attached in Awake, so edits made before Init are dropped by the null check.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsRecordItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameField = null;
    [SerializeField]
    private TMP_InputField nameValue = null;

    private Action<string> onValueChanged;

    void Awake()
    {
        nameValue.onEndEdit.AddListener(OnEndEditEvent);
    }
    void OnDestroy()
    {
        nameValue.onEndEdit.RemoveListener(OnEndEditEvent);
    }

    public void Init(string _name, string _nameValue, Action<string> _onValueChanged)
    {
        nameField.text = _name;
        nameValue.text = _nameValue;
        onValueChanged = _onValueChanged;
    }
    public void Init(string _name, string _nameValue, Action<string> _onValueChanged, Color color)
    {
        nameField.text = _name;
        nameValue.text = _nameValue;
        // Only this overload tints the value text.
        nameValue.textComponent.color = color;
        onValueChanged = _onValueChanged;
    }

    private void OnEndEditEvent(string _newValue)
    {
        if (onValueChanged != null)
        {
            onValueChanged.Invoke(_newValue);
        }
    }
}
