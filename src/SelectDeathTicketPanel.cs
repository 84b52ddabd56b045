/*
 * Floating popup for reviving a dead character, anchored to the on-screen rect passed to Init. It
 * offers the cash ticket button and the video ticket button. Both buttons report to
 * TicketTypeCallback, which passes the choice to the caller's callback and closes the panel. The
 * panel re-anchors when the orientation changes and closes itself once the character is no longer
 * dead.
 */
using UnityEngine;

public class SelectDeathTicketPanel : BasePanel
{
    [SerializeField]
    private FloatPanel floatPanel;
    [SerializeField]
    private DeathTicketButton ticketButton;
    [SerializeField]
    private VideoDeathTicketButton videoTicketButton;

    private Callbacks.ReduceCallback ticketTypeCallback;
    protected Orientation openOrientation;
    private bool openPanel = false;
    private RectTransform rectToSelect;


    public SelectDeathTicketPanel()
    {
    }
    public CharacterModel characterModel { get; internal set; }

    public DeathTicketButton TicketButton
    {
        get
        {
            return ticketButton;
        }
    }

    public void Init(CharacterModel _characterModel, RectTransform _rectToSelect, Callbacks.ReduceCallback _ticketTypeCallback)
    {
        this.characterModel = _characterModel;
        this.openOrientation = UIRoot.Instance.CurrentOrientation;
        this.openPanel = true;
        this.ticketTypeCallback = _ticketTypeCallback;
        this.rectToSelect = _rectToSelect;
        // The rect is kept so the panel can be re-anchored to it after an orientation change.
        this.floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(_rectToSelect));
        this.ticketButton.Init(_characterModel, new Callbacks.ReduceCallback(this.TicketTypeCallback));
        this.videoTicketButton.Init(_characterModel, new Callbacks.ReduceCallback(this.TicketTypeCallback));
        this.videoTicketButton.UpdateLabel(LocalizationProvider.GetString(StringKey.VIDEO));
    }

    private void TicketTypeCallback(bool videoReduce)
    {
        if (this.ticketTypeCallback != null)
        {
            this.ticketTypeCallback(videoReduce);
        }
        // Only the cash choice plays a click here; the video choice comes in after the ad has been
        // shown.
        if(!videoReduce)
        {
            SoundsPlayer.Instance.OnButtonClick();
        }
        this.Close();
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        // Only a real orientation change since the last placement moves the panel again.
        if (this.openPanel && _newOrientatio != this.openOrientation)
        {
            this.openOrientation = _newOrientatio;
            this.floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(this.rectToSelect));
        }
    }
    void Update()
    {
        // Closes the panel once the character is alive again, whichever way it was revived; with
        // no character set it stays open.
        if (characterModel != null && !characterModel.IsDead())
        {
            Close();
        }
    }
}
