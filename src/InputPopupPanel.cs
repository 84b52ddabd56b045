/*
 * Adds a text field to the confirm popup. Init sets the title, description and placeholder and
 * stores a string callback. OnOk, also reached by pressing Enter, closes the popup and passes the
 * trimmed input to that callback. RefreshPanel shows either the cancel or the close button,
 * depending on whether a cancel action exists.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with text titles and one input field for text by user.
/// </summary>
public class InputPopupPanel : ConfirmPopupPanel {
    [SerializeField] private TMP_InputField inputFiled;
    [SerializeField] private TextMeshProUGUI inputPlaceholder;

    private Callbacks.StringCallback onOkAction;

    //extra init with placeholder text

    public InputPopupPanel Init(string _titleFieldText, string _descriptionFieldText, string _placeholder, Callbacks.StringCallback _actionOk, string _titleOk) {
        Init(_titleFieldText, _descriptionFieldText);
        inputPlaceholder.text = _placeholder;

        AddOkAction(_actionOk, _titleOk);

        return this;
    }

    /// <summary>
    /// Builds on the shorter overload, then adds the cancel action.
    /// </summary>
    public InputPopupPanel Init(string _titleFieldText, string _descriptionFieldText, string _placeholder, Callbacks.StringCallback _actionOk, string _titleOk, Callbacks.EmptyCallback _actionCancel, string _titleCancel) {
        Init(_titleFieldText, _descriptionFieldText, _placeholder, _actionOk, _titleOk);
        AddCancelAction(_actionCancel, _titleCancel);

        return this;
    }

    public InputPopupPanel AddOkAction(Callbacks.StringCallback _action, string _title) {
        onOkAction = _action;
        RefreshPanel();
        return this;
    }

    public override void Close() {
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    /// <summary>
    /// The input is read after Close. The callback gets text with outer whitespace removed, so "
    /// name " becomes "name"; with no callback nothing is passed.
    /// </summary>
    public override void OnOk() {
        Close();
        if (onOkClickPlaySound) {
            SoundsPlayer.Instance.OnButtonClick();
        }
        if (onOkAction != null) {
            onOkAction(inputFiled.text.Trim());
        }
    }

    /// <summary>
    /// Exactly one of cancel and close is active: cancel when a cancel action is set, close
    /// otherwise.
    /// </summary>
    protected override void RefreshPanel() {
        if (onCancelAction == null) {
            buttonCancel.SetActive(false);
            buttonClose.SetActive(true);
        }
        else {
            buttonClose.SetActive(false);
            buttonCancel.SetActive(true);
        }
    }

    public override void OnEnterDown() {
        base.OnEnterDown();
        OnOk();
    }
}
