/*
 * Base for ticket buttons bound to a character. Init stores the character and a callback, then
 * calls UpdateUI, and Update calls UpdateUI again every frame. Subclasses override UpdateUI to
 * refresh themselves and OnTicketButtonClick to react.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseTicketButton : MonoBehaviour
{
    [SerializeField]
    protected TextMeshProUGUI ticketLabel;
    protected Callbacks.ReduceCallback ticketTypeCallback;
    protected CharacterModel characterModel;


    public BaseTicketButton()
    {
    }
    protected virtual void Update()
    {
        this.UpdateUI();
    }

    public void Init(CharacterModel _characterModel, Callbacks.ReduceCallback _ticketTypeCallback)
    {
        this.characterModel = _characterModel;
        this.ticketTypeCallback = _ticketTypeCallback;

        this.UpdateUI();
    }
    public void UpdateLabel(string strToSet)
    {
        this.ticketLabel.text = strToSet;
    }

    public virtual void OnTicketButtonClick()
    {
    }

    protected virtual void UpdateUI()
    {
    }
}
