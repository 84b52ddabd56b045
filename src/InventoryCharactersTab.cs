/*
 * Inventory tab that lists the player's owned characters as cards in a scroll list. Show fills the
 * list from the player's data and gives every card the info, sell, upgrade and death-ticket
 * handlers. Sell and upgrade refresh both the list and the owning InventoryPanel when their flows
 * complete.
 */
using UnityEngine;

using System.Collections.Generic;

using PlayFab;
using PlayFab.ClientModels;


public class InventoryCharactersTab : BaseTabPanel
{ 
    [SerializeField] private InventoryPanel inventoryPanel;
    [SerializeField] private ScrollRectExtentionInventoryCharacterModel inventoryCharacterModelScroll;

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show( BasePanel _owner )
    {
        base.Show( _owner );
        List<CharacterModel> characters = PlayerData.Instance.DataModel.Characters.Characters;

        // Cards are wired after the list is filled, so each Show passes the handlers to every card
        // again.
        inventoryCharacterModelScroll.SetupListOfModels( characters );

        List<InventoryCharacterCardItem> _inventoryCharacterCardItemList = inventoryCharacterModelScroll.UIElementList;
        for ( int _characterIndex = 0; _characterIndex < _inventoryCharacterCardItemList.Count; ++_characterIndex )
        {
            InventoryCharacterCardItem _inventoryCharacterCardItem = _inventoryCharacterCardItemList[_characterIndex];
            _inventoryCharacterCardItem.InitElement( OnCharacterGetInfoClicked, OnCharacterSellClicked, OnCharacterUpgradeClicked, OnUseDeathTicket );
        }
    }

    private void OnCharacterSellClicked( CharacterModel _characterModel )
    {
        Logger.Log( LogMode.Normal, LoggerLogType.InventorySystem, "OnSellButtonClick for character id=" + _characterModel.ID );

        // The refresh runs in the completion callback, once InventoryManager has finished the
        // sale.
        InventoryManager.SellCharacterProcess( _characterModel, () =>
        {
            inventoryCharacterModelScroll.InvalidateUI();
            inventoryPanel.UpdateUI();
        } );
    }

    private void OnCharacterUpgradeClicked( CharacterModel _characterModel )
    {
        Callbacks.EmptyCallback _onComplete = () =>
        {
            inventoryCharacterModelScroll.InvalidateUI();
            // The owning panel is refreshed too, alongside the card list.
            inventoryPanel.UpdateUI();
        };

        InventoryManager.CharacterUpgadeFlow( _characterModel.ID, _onComplete );
    }

    private void OnCharacterGetInfoClicked( CharacterModel _characterModel )
    {
        Logger.Log( LogMode.Normal, LoggerLogType.InventorySystem, "OnClickGetInfoButton for character id=" + _characterModel.ID );
        // Passes true to Show, where the collection panel passes false for the same detail screen.
        ScreenController.Instance.Show<CharacterDetailInfoPanel>( true ).Init( _characterModel );
    }


    private void OnUseDeathTicket( CharacterModel _characterModel, bool videoReduce )
    {
        InventoryManager.RestoreDeathCharacter( _characterModel, videoReduce );
    }
}
