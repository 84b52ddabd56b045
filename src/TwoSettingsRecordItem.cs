/*
 * Edits a field shown as two input fields under one label. Finishing an edit in either field
 * reports both current texts together through the callback set in Init. Listeners are attached in
 * Awake and removed in OnDestroy.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TwoSettingsRecordItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI fieldName = null;
    [SerializeField]
    private TMP_InputField fieldValue1 = null;
    [SerializeField]
    private TMP_InputField fieldValue2 = null;

    private Action<string, string> onValueChanged;

    void Awake()
    {
        fieldValue1.onEndEdit.AddListener(OnEndEditEvent);
        fieldValue2.onEndEdit.AddListener(OnEndEditEvent);
    }
    void OnDestroy()
    {
        fieldValue1.onEndEdit.RemoveListener(OnEndEditEvent);
        fieldValue2.onEndEdit.RemoveListener(OnEndEditEvent);
    }

    public void Init(string _fieldName, string _fieldValue1, string _fieldValue2, Action<string, string> _onValueChanged)
    {
        fieldName.text = _fieldName;
        fieldValue1.text = _fieldValue1;
        fieldValue2.text = _fieldValue2;
        onValueChanged = _onValueChanged;
    }
    public void Init(string _fieldName, string _fieldValue1, string _fieldValue2, Action<string, string> _onValueChanged, Color color)
    {
        fieldName.text = _fieldName;
        fieldValue1.text = _fieldValue1;
        fieldValue2.text = _fieldValue2;
        // Only this overload tints both value texts.
        fieldValue1.textComponent.color = color;
        fieldValue2.textComponent.color = color;
        onValueChanged = _onValueChanged;
    }

    /// <summary>
    /// The edited-text argument is ignored and both fields are read instead, so ending an edit of
    /// the second field at "7" while the first shows "3" reports ("3", "7").
    /// </summary>
    private void OnEndEditEvent(string _newValue)
    {
        if (onValueChanged != null)
        {
            onValueChanged.Invoke(fieldValue1.text, fieldValue2.text);
        }
    }
}
