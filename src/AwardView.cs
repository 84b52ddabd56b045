/*
 * Builds the reward row for an AwardModel by cloning a template object under a container once for
 * each entry shown. Coins become one dollar entry. All parcels merge into one entry whose count is
 * their sum. Each ticket model gets its own entry, with a sprite chosen by its type. Entries with
 * a zero count are skipped, and CreateUI only adds clones, so each call appends another full set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AwardView : MonoBehaviour
{
    [SerializeField]
    private RectTransform rewardRectTransformObject;
    [SerializeField]
    private GameObject objectToClone;

    [SerializeField]
    private Sprite[] ticketsSprite;
    [SerializeField]
    private Sprite dollarsSprite;
    [SerializeField]
    private Sprite parcelSprite;

    private AwardModel awardModel;

    public void Init(AwardModel _awardModel)
    {
        awardModel = _awardModel;
        CreateUI();
    }

    public void CreateUI()
    {
        if (awardModel != null)
        {
            AddCoins(awardModel.coinsAward);
            AddParcels(awardModel.parcels);
            AddTickets(awardModel.tickets);
        }
    }

    private void AddCoins(int _coinsCount)
    {
        if (_coinsCount > 0)
        {
            AddAwardElement(dollarsSprite, _coinsCount);
        }
    }

    private void AddParcels(List<ParcelModel> _parcels)
    {
        int parcelsCount = 0;
        if (_parcels != null)
        {
            for (int i = 0; i < _parcels.Count; ++i)
            {
                // Sums across parcel models, so three parcels of 2, 1 and 4 give a single entry
                // showing 7.
                parcelsCount += _parcels[i].count;
            }
        }

        if (parcelsCount > 0)
        {
            AddAwardElement(parcelSprite, parcelsCount);
        }
    }

    private void AddTickets(List<TicketModel> _ticketsModel)
    {
        if (_ticketsModel != null)
        {
            for (int i = 0; i < _ticketsModel.Count; ++i)
            {
                AddTicket(_ticketsModel[i]);
            }
        }
    }

    private void AddTicket(TicketModel _ticketModel)
    {
        if (_ticketModel != null && _ticketModel.Count > 0)
        {
            // The ticket type's enum value indexes ticketsSprite, so the array order has to follow
            // the enum order.
            AddAwardElement(ticketsSprite[(int)_ticketModel.Type], _ticketModel.Count);
        }
    }

    private SubInventoryElementView AddAwardElement(Sprite _sprite, int _count, Callbacks.EmptyCallback _onElementClick = null)
    {
        // Each clone is parented to the container and activated, and it must carry a
        // SubInventoryElementView component for Init to be reached.
        GameObject cloned = GameObject.Instantiate(objectToClone, rewardRectTransformObject);
        cloned.SetActive(true);

        SubInventoryElementView subInventoryElement = cloned.GetComponent<SubInventoryElementView>();

        SubElementModel model = new SubElementModel()
        {
            ElementSrite = _sprite,
            ElementCountText = _count.ToString(),
            OnElementClickCallback = _onElementClick,
            Odd = false,
        };

        subInventoryElement.Init(model);
        return subInventoryElement;
    }
}
