/*
 * Fills one scroll page with a character collection: one ArenaCharacterView per spawn point, each
 * showing one character id, or hidden when the collection has fewer ids. The scroll container
 * places the page through InvalidateModel and parks it far off-screen with Hide. The views are
 * created on the first InvalidateModel and reused for every later collection. The page tracks one
 * selected character, opens a SelectCharacterPanel next to it and relays that panel's actions to
 * the callbacks given to InitCallbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryArenaView : MonoBehaviour, IScrollRectElementModel<CharacterCollectionModel>
{
    private const float HideOffset = 3000;

    /// <summary>
    /// The page size swaps with orientation, 960x540 horizontally and 540x960 vertically, and is
    /// read through Width and Height.
    /// </summary>
    private const float ELEMENT_HORIZONTAL_WIDTH = 960;
    private const float ELEMENT_HORIZONTAL_HEIGTH = 540;
    private const float ELEMENT_VERTICAL_WIDTH = 540;
    private const float ELEMENT_VERTICAL_HEIGTH = 960;

    [SerializeField] private RectTransform rootRectTransform;

    [SerializeField] private List<RectTransform> spawnPointsList;

    [SerializeField] private ArenaCharacterView arenaCharacterView;
    private List<ArenaCharacterView> arenaCharacterListView;

    private Dictionary<string, ArenaCharacterView> arenaCharacterDictView;

    #region Properties
    public float Height
    {
        get { return UIRoot.Instance.CurrentOrientation == Orientation.Horizontal ? ELEMENT_HORIZONTAL_HEIGTH : ELEMENT_VERTICAL_HEIGTH; }
    }

    public float Width
    {
        get { return UIRoot.Instance.CurrentOrientation == Orientation.Horizontal ? ELEMENT_HORIZONTAL_WIDTH : ELEMENT_VERTICAL_WIDTH; }
    }

    public GameObject GameObject
    {
        get { return gameObject; }
    }

    public CharacterCollectionModel GetModel
    {
        get { return model; }
    }

    public ArenaCharacterView firstCharacter
    {
        // Only valid after the first InvalidateModel has built the view list.
        get { return arenaCharacterListView[ 0 ]; }
    }

    #endregion

    private RectTransform cachedRectTransform;

    private Vector3 cachedPosition = new Vector3( 0, 0, 0 );

    private void Awake()
    {
        cachedRectTransform = GetComponent<RectTransform>();
    }

    public void Hide()
    {
        // Moves the page away instead of deactivating it: horizontally x = -960*3000 = -2,880,000
        // and y = -540*3000 = -1,620,000.
        cachedPosition.x = -Width * HideOffset;
        cachedPosition.y = -Height * HideOffset;

        cachedRectTransform.localPosition = cachedPosition;
    }

    public void BackgroundClick()
    {
        ResetCurrentCharacterView();
    }

    CharacterCollectionModel model;
    public void InvalidateModel( CharacterCollectionModel _newModel, float _newXPosition, float _newYPosition )
    {
        model = _newModel;
        cachedPosition.x = _newXPosition;
        cachedPosition.y = _newYPosition;
        cachedRectTransform.localPosition = cachedPosition;
        // Scale is reset to one and the object reactivated each time the page is placed, before
        // the views are filled.
        cachedRectTransform.localScale = Vector3.one;
        gameObject.SetActive( true );

        // Must come before SetupCollection, which indexes the view list and dictionary created
        // here.
        CreatePlaformCharacterList();
        SetupCollection();
    }

    private CharacterModel currentSelectedCharacterModel;
    private SelectCharacterPanel currentSelectCharacterPanel;
    private Callbacks.InventoryCharacterCardItemCallback onGetInfoCallBack;
    private Callbacks.InventoryCharacterCardItemCallback onSellCallBack;
    private Callbacks.InventoryCharacterCardItemCallback onUpgradeCallBack;
    private Callbacks.InventoryCharacterTicketCallback onUseDeathTicketCallBack;
    public void InitCallbacks( Callbacks.InventoryCharacterCardItemCallback _onGetInfoCallBack, Callbacks.InventoryCharacterCardItemCallback _onSellCallBack, Callbacks.InventoryCharacterCardItemCallback _onUpgradeCallBack, Callbacks.InventoryCharacterTicketCallback _onUseDeathTicketCallBack )
    {
        onGetInfoCallBack = _onGetInfoCallBack;
        onSellCallBack = _onSellCallBack;
        onUpgradeCallBack = _onUpgradeCallBack;
        onUseDeathTicketCallBack = _onUseDeathTicketCallBack;
    }

    private void CreatePlaformCharacterList()
    {
        // Builds the views only once; later calls keep them, and SetupCollection refills the
        // dictionary.
        if ( arenaCharacterListView == null )
        {
            arenaCharacterListView = new List<ArenaCharacterView>();
            arenaCharacterDictView = new Dictionary<string, ArenaCharacterView>();

            for ( int _characterIndex = 0; _characterIndex < spawnPointsList.Count; ++_characterIndex )
            {
                ArenaSelectedPlatform _arenaCharacterPlatform = spawnPointsList[_characterIndex].GetComponent<ArenaSelectedPlatform>();

                // Each view is a copy of the serialized prefab, parented under its spawn point.
                GameObject _characterGameObject = Instantiate( arenaCharacterView.gameObject, spawnPointsList[_characterIndex] );
                RectTransform _characterRT = _characterGameObject.GetComponent<RectTransform>();

                // Moving each spawn point to first sibling reverses their order when they share a
                // parent: A, B, C end as C, B, A, so later points draw behind earlier ones.
                spawnPointsList[_characterIndex].SetAsFirstSibling();

                ArenaCharacterView _arenaCharacter = _characterGameObject.GetComponent<ArenaCharacterView>();
                // Setup runs before any Init, so the view already has its platform when it first
                // redraws.
                _arenaCharacter.Setup( _arenaCharacterPlatform, OnSelectCharacterClicked );
                _arenaCharacterPlatform.SetupCharacterRectTransform( _characterRT );

                arenaCharacterListView.Add( _arenaCharacter );
            }
        }
    }

    private void OnSelectCharacterClicked( CharacterModel _selectedCharacterModel )
    {
        // Compared by reference: picking another character closes the old selection and popup
        // first, while picking the same one again opens the info screen.
        if ( _selectedCharacterModel != currentSelectedCharacterModel )
        {
            ResetCurrentCharacterView();
            SetCurrentCharacterViewSelectedState( _selectedCharacterModel, true );

            currentSelectedCharacterModel = _selectedCharacterModel;

            // The popup opens only for ids mapped to a view on this page, anchored at that view's
            // popup rect.
            if ( arenaCharacterDictView.ContainsKey( _selectedCharacterModel.ID ) )
            {
                currentSelectCharacterPanel = ScreenController.Instance.Show<SelectCharacterPanel>( false );
                currentSelectCharacterPanel.Init( _selectedCharacterModel, arenaCharacterDictView[_selectedCharacterModel.ID].PopupRectTransform, OnCharacterGetInfoClicked, OnCharacterSellClicked, OnCharacterUpgradeClicked, OnUseDeathTicket );
            }
        }
        else
        {
            if ( onGetInfoCallBack != null )
            {
                onGetInfoCallBack( _selectedCharacterModel );
            }
        }
    }

    public void ResetCurrentCharacterView()
    {
        // Does nothing when no character is selected, so background clicks and scroll moves may
        // call it at any time.
        if ( currentSelectedCharacterModel != null )
        {
            SetCurrentCharacterViewSelectedState( currentSelectedCharacterModel, false );
            currentSelectedCharacterModel = null;

            if ( currentSelectCharacterPanel != null )
            {
                currentSelectCharacterPanel.Close();
                currentSelectCharacterPanel = null;
            }
        }
    }

    private void SetCurrentCharacterViewSelectedState( CharacterModel _selectedCharacterModel, bool _state )
    {
        if ( _selectedCharacterModel != null && arenaCharacterDictView.ContainsKey( _selectedCharacterModel.ID ) )
        {
            arenaCharacterDictView[_selectedCharacterModel.ID].SetSelected( _state );
        }
    }

    private void SetupCollection()
    {
        int _charactersCount = model.CharacterList.Count;
        // Cleared each time, so ids from the previous collection no longer resolve to views.
        arenaCharacterDictView.Clear();

        for ( int _characterIndex = 0; _characterIndex < arenaCharacterListView.Count; ++_characterIndex )
        {
            // e.g. 5 spawn points and 3 ids: views 0 to 2 get Init, views 3 and 4 get Hide.
            if ( _characterIndex < _charactersCount )
            {
                arenaCharacterListView[_characterIndex].Init( model.CharacterList[_characterIndex] );

                // A repeated id keeps its first view in the dictionary, so selection and popups
                // target that view.
                if ( !arenaCharacterDictView.ContainsKey( model.CharacterList[_characterIndex] ) )
                {
                    arenaCharacterDictView.Add( model.CharacterList[_characterIndex], arenaCharacterListView[_characterIndex] );
                }
            }
            else
            {
                arenaCharacterListView[_characterIndex].Hide();
            }
        }
    }

    private void OnCharacterSellClicked( CharacterModel _characterModel )
    {
        // Each relay drops the action when no callback was set through InitCallbacks.
        if ( onSellCallBack != null )
        {
            onSellCallBack( _characterModel );
        }
    }

    private void OnCharacterUpgradeClicked( CharacterModel _characterModel )
    {
        if ( onUpgradeCallBack != null )
        {
            onUpgradeCallBack( _characterModel );
        }
    }

    private void OnCharacterGetInfoClicked( CharacterModel _characterModel )
    {
        if ( onGetInfoCallBack != null )
        {
            onGetInfoCallBack( _characterModel );
        }
    }

    private void OnUseDeathTicket( CharacterModel _characterModel, bool videoReduce )
    {
        if ( onUseDeathTicketCallBack != null )
        {
            onUseDeathTicketCallBack( _characterModel, videoReduce );
        }
    }
}
