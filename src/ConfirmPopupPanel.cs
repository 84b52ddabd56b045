/*
 * Runs a modal confirm popup with a title, an optional icon, a description, an OK button and an
 * optional Cancel button. The Init overloads build on each other and end in AddOkAction and
 * AddCancelAction, which store a callback and a label and call RefreshPanel. RefreshPanel switches
 * between two layouts depending on whether a cancel action is set. OnOk and OnCancel close the
 * popup first and then run the stored callback, if any.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/* 1. instantiate modal
 * 2. call Init with parameters or call custom methods with settings
 * 3. show modals
 */

public class ConfirmPopupPanel : BasePanel
{
    /// <summary>
    /// Sprite names that AddDescriptionIcon(string) resolves through ResourcesManager.GetSprite.
    /// </summary>
    public const string DESC_OK = "icon_desc_ok";
    public const string DESC_FAIL = "icon_desc_fail";
    public const string DESC_CONNECTION = "icon_desc_no connection";
    public const string DESC_WARNING = "icon_desc_warning";

    public const string BUTTON_OK = "buttons_gr";
    public const string BUTTON_CANCEL = "buttons_vi";



    [SerializeField] TextMeshProUGUI titleField;
    [SerializeField] Image titleImage;
    
    [SerializeField] GameObject iconHolder;
    [SerializeField] Image iconImage;
    
    [SerializeField] TextMeshProUGUI descriptionField;
    [SerializeField] TextMeshProUGUI okButtonTitle;
    
    [SerializeField] protected TextMeshProUGUI cancelButtonTitle;
    [SerializeField] protected GameObject buttonOk;
    [SerializeField] protected GameObject buttonCancel;
    [SerializeField] protected GameObject buttonClose;

    public GameObject ButtonClose { get { return buttonClose; } }
    public GameObject ButtonOK { get { return buttonOk; } }

    /// <summary>
    /// When null, OK only closes the popup and plays the optional sound.
    /// </summary>
    Callbacks.EmptyCallback onOkAction;
    /// <summary>
    /// Whether this is null decides the layout in RefreshPanel and whether back input may close the
    /// popup.
    /// </summary>
    protected Callbacks.EmptyCallback onCancelAction;
    float okDefaultXPosition;

    /// <summary>
    /// Protected so subclasses can change it. SetupOnClickSoundState changes it from outside.
    /// </summary>
    protected bool onOkClickPlaySound = true;

    protected override void Awake()
    {
        base.Awake();
        // Local x is saved here and written back as a local x in RefreshPanel, so both match
        // wherever the parent sits.
        okDefaultXPosition = buttonOk.transform.localPosition.x;
        // No actions are set yet, so this first refresh gives the single-button layout with the
        // close button.
        RefreshPanel();
        isPopup = true;
        isUnique = true;
    }

    /// <summary>
    /// Returns this so the Add* and Init calls can be chained.
    /// </summary>
    public ConfirmPopupPanel Init (string _titleFieldText, string _descriptionFieldText)
    {
        titleField.text = _titleFieldText;
        descriptionField.text = _descriptionFieldText;
        return this;
    }

    public ConfirmPopupPanel Init(string _titleFieldText, string _descriptionFieldText, Callbacks.EmptyCallback _actionOk, string _titleOk)
    {
        return Init(_titleFieldText, _descriptionFieldText)
            .AddOkAction(_actionOk, _titleOk);
    }

    public ConfirmPopupPanel Init(string _titleFieldText, string _descriptionFieldText, Callbacks.EmptyCallback _actionOk, string _titleOk, Callbacks.EmptyCallback _actionCancel, string _titleCancel)
    {
        return Init(_titleFieldText, _descriptionFieldText, _actionOk, _titleOk)
            .AddCancelAction(_actionCancel, _titleCancel);
    }

    /// <summary>
    /// With a cancel action set, back input is ignored, so the user has to press OK or Cancel.
    /// </summary>
    public override void CloseByInputButton()
    {
        if(onCancelAction==null)
            base.CloseByInputButton();
    }


    public ConfirmPopupPanel AddOkAction(Callbacks.EmptyCallback _action, string _title)
    {
        okButtonTitle.text = _title;
        onOkAction = _action;
        RefreshPanel();

        return this;
    }

    public ConfirmPopupPanel AddCancelAction(Callbacks.EmptyCallback _action, string _title)
    {
        cancelButtonTitle.text = _title;
        onCancelAction = _action;
        RefreshPanel();

        return this;
    }

    public void SetupOnClickSoundState(bool state)
    {
        onOkClickPlaySound = state;
    }

    public void OnClose()
    {
        Close();
    }

    public virtual void OnOk()
    {
        // Close runs before the sound and before the callback.
        Close();

        if (onOkClickPlaySound)
        {
            SoundsPlayer.Instance.OnButtonClick();
        }


        if (onOkAction != null)
        {
            onOkAction();
        }

    }

    public virtual void OnCancel()
    {
        // Cancel always plays the click sound, while OK plays it only when onOkClickPlaySound is
        // set.
        Close();
        SoundsPlayer.Instance.OnButtonClick();

        if (onCancelAction != null)
        {
            onCancelAction();
        }
    }

    protected virtual void RefreshPanel()
    {
        if (onCancelAction == null)
        {
            // Single-button layout: Cancel is hidden, OK moves to local x 0, and the close button
            // appears in Cancel's place.
            buttonCancel.SetActive(false);
            buttonOk.transform.localPosition = new Vector3(0, buttonOk.transform.localPosition.y, buttonOk.transform.localPosition.z);
            buttonClose.SetActive(true);
        }
        else
        {
            // Two-button layout: close is hidden, Cancel is shown, and OK goes back to the local x
            // saved in Awake.
            buttonClose.SetActive(false);
            buttonCancel.SetActive(true);
            buttonOk.transform.localPosition = new Vector3(okDefaultXPosition, buttonOk.transform.localPosition.y, buttonOk.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Enter always confirms, even when a Cancel button is shown.
    /// </summary>
    public override void OnEnterDown()
    {
        base.OnEnterDown();
        OnOk();
    }

    /// <summary>
    /// A non-null sprite hides the text title and shows the image at its native size. A null sprite
    /// leaves the text title as it is.
    /// </summary>
    public void AddImageTitle(Sprite sprite)
    {
        if (sprite != null)
        {
            titleField.gameObject.SetActive(false);
            titleImage.enabled = true;
            titleImage.sprite = sprite;
            titleImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Returns BasePanel, so calls chained after this reach only BasePanel members.
    /// </summary>
    public BasePanel AddDescriptionIcon(string spriteName)
    {
        AddDescriptionIcon(ResourcesManager.GetSprite(spriteName));
        return this;
    }

    /// <summary>
    /// A null sprite leaves the icon holder as it was.
    /// </summary>
    public void AddDescriptionIcon(Sprite sprite)
    {
        if (sprite != null)
        {
            iconHolder.gameObject.SetActive(true);
            iconImage.sprite = sprite;
            iconImage.SetNativeSize();
        }
    }

    public void SetConfirmButtonSprite(Sprite _buttonSprite)
    {
        if (_buttonSprite != null)
        {
            buttonOk.GetComponent<Image>().sprite = _buttonSprite;
        }
    }

    public void SetCancelButtonSprite(Sprite _buttonSprite)
    {
        // Unity's bool conversion of an Object is false both for null and for a destroyed sprite.
        if (_buttonSprite)
        {
            buttonCancel.GetComponent<Image>().sprite = _buttonSprite;
        }
    }
}
