/*
 * Runs the character collection screen: one collection per scroll page, under a header with the
 * collection's profile, title and unlocked count. Init loads the collections, builds the pages,
 * subscribes to page changes from the snap control and gives each page the sell, upgrade, info and
 * death-ticket handlers; Hide removes the page subscription. Scrolling past a threshold,
 * background clicks and orientation changes close any open character selection through
 * BackgroundClicked. The panel also hosts the redeem-code flow, which checks the code locally,
 * asks the server and on success grants a parcel, saves and posts an analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PlayFab.ClientModels;
using UnityEngine.UI;
using PlayFab;

public class CharacterInventoryPanel : BasePanel
{
    /// <summary>
    /// With one collection per page, the page count equals the collection count and a page index is
    /// also an index into items.
    /// </summary>
    private const int ITEM_PER_PAGE = 1;

    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI unlockedText;
    [SerializeField] private ScrollRectExtentionArenaModel scrollRectExtentionArenaModel;

    [SerializeField] private HorizontalScrollSnap horizontalScrollSnap;

    [SerializeField] private YoutuberProfileSubPanel youtuberProfileSubPanel;

    /// <summary>
    /// Static, so the value set by the most recent Init is shared by every instance.
    /// </summary>
    private static float scrollThreshold = 0.01f;
    private List<CharacterCollectionModel> items;
    private CharacterCollectionModel characterCollectionModel;
    private int pages;
    private float lastScrollPosition;
    private int currentPage;
    private int lastPage;

    #region Properties

    public ArenaCharacterView CorrectActorToSelect
    {
        // Takes the first character view of the second scroll element, so at least two elements
        // must exist.
        get { return scrollRectExtentionArenaModel.UIElementList[1].firstCharacter; }
    }

    #endregion

    public override void Close()
    {
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    public void Init()
    {
        items = SettingsProvider.Instance.CharacterCollectionList.CharacterCollectionModelList;

        // Needs a non-empty collection list; the first collection fills the header before any page
        // change.
        characterCollectionModel = items[0];
        scrollRectExtentionArenaModel.SetupListOfModels( items );
        lastScrollPosition = scrollRectExtentionArenaModel.ScrollRect.horizontalNormalizedPosition;

        // e.g. 5 collections give 5 pages and a threshold of (1/5)*0.02 = 0.004 in normalized
        // scroll units.
        pages = Mathf.CeilToInt( items.Count / (float)ITEM_PER_PAGE );
        scrollThreshold = ( 1f / pages ) * 0.02f;

        // Subscribed here and removed in Hide; a second Init without a Hide in between adds a
        // second subscription.
        horizontalScrollSnap.OnChangePageCallback += OnChangePageCallback;
        horizontalScrollSnap.Init( pages, 0 );

        List<InventoryArenaView> _inventoryPages = scrollRectExtentionArenaModel.UIElementList;

        for ( int i = 0; i < _inventoryPages.Count; ++i )
        {
            InventoryArenaView _page = _inventoryPages[i];
            _page.InitCallbacks( OnCharacterGetInfoClicked, OnCharacterSellClicked, OnCharacterUpgradeClicked, OnUseDeathTicket );
        }

        UpdateUI();
    }

    public override void Hide()
    {
        base.Hide();

        horizontalScrollSnap.OnChangePageCallback -= OnChangePageCallback;
    }

    public void MoveToLastPage()
    {
        // The last collection index is also the last page index; the header updates first, then
        // the snap scrolls to currentPage.
        OnChangePageCallback( items.Count - 1 );
        horizontalScrollSnap.ShowScreenPage( currentPage );
    }

    public void OnChangePageCallback( int page )
    {
        // page must lie in 0..items.Count-1, since it indexes items directly.
        characterCollectionModel = items[page];
        currentPage = page;
        UpdateUI();
    }

    private void UpdateUI()
    {
        if ( characterCollectionModel != null )
        {
            youtuberProfileSubPanel.Init( characterCollectionModel, OnProfileClick );
            titleText.text = characterCollectionModel.CharacterCollectionTypeName;
            // e.g. the localized UNLOCKED label, a newline, then "3/10" for 3 unlocked of 10.
            unlockedText.text = string.Format( "{0}\n{1}/{2}", LocalizationProvider.GetString( StringKey.UNLOCKED ), characterCollectionModel.UnlockedCounter, characterCollectionModel.AllCharacterInCollectionCounter );
        }
    }

    public void OnEnterCodeButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Closes any open character selection before the input popup appears.
        BackgroundClicked();
        MainController.ShowInputPopup(
            LocalizationProvider.GetString( StringKey.INPUT_REDEEM_TITLE ),
            LocalizationProvider.GetString( StringKey.INPUT_REDEEM_DESCRIPTION ),
            LocalizationProvider.GetString( StringKey.INPUT_REDEEM_PLACEHOLDER ),
            redeem =>
            {
                // Empty or null input never reaches the server.
                if ( string.IsNullOrEmpty( redeem ) )
                {
                    MainController.ShowConfirmPopup( StringKey.INPUT_REDEEM_EMPTY_TITLE, StringKey.INPUT_REDEEM_EMPTY_DESCRIPTION ).AddDescriptionIcon( "icon_desc_fail" );
                    return;
                }

                // Codes already in the local used list are turned away without a server call.
                if ( !PlayerData.Instance.DataModel.UsedRedemCodes.AlreadyUsedCode( redeem ) )
                {
                    PlayfabWrapper.UseRedeem( redeem,
                        responce =>
                        {
                            MainController.ShowConfirmPopup( LocalizationProvider.GetString( StringKey.INPUT_REDEEM_USED_TITLE ), LocalizationProvider.GetString( StringKey.INPUT_REDEEM_USED_DESCRIPTION, responce.value, responce.influencer ) );
                            // The code is recorded and the parcel added before SaveAll, so that
                            // one save covers both.
                            PlayerData.Instance.DataModel.UsedRedemCodes.Add( redeem );
                            // Grants one parcel keyed by the server's value, the same count of 1
                            // that is sent as ParcelsGranted.
                            PlayerData.Instance.DataModel.Parcels.Add( responce.value, 1, true );
                            PlayerData.Instance.SaveAll();
                            EventsSystem.ProccessEvent( new RedeemCodeUsedEvent() );

                            string eventName = "code_entered";
                            Dictionary<string, object> eventDictionary = new Dictionary<string, object>()
                            {
                                { "CodeUsed", responce.value },
                                { "ParcelsGranted", 1 },
                                { "Influencer", responce.influencer }
                            };

                            // The analytics post only logs its outcome; a failure there leaves the
                            // grant in place.
                            PlayfabWrapper.PostCustomEvent( eventName, eventDictionary, ( WriteEventResponse data ) =>
                            {
                                Logger.Log( LogMode.Normal, LoggerLogType.GA, "posted" );
                            }, ( PlayFabError error ) =>
                            {
                                Logger.Log( LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage );
                            } );

                        },
                    () =>
                        {
                            // The parameterless callback shows the bad-redeem popup; the error
                            // callback logs the error and shows the no-internet popup.
                            MainController.ShowConfirmPopup( StringKey.INPUT_BAD_REDEEM_USED_TITLE, StringKey.INPUT_BAD_REDEEM_USED_DESCRIPTION );
                        },
                    error =>
                        {
                            Debug.LogError( error );
                            MainController.ShowConfirmPopup( StringKey.REDEEM_NO_INTERNET_TITLE, StringKey.REDEEM_NO_INTERNET_DESCRIPTION ).AddDescriptionIcon( "icon_desc_no connection" );
                        } );
                }
                else
                {
                    MainController.ShowConfirmPopup( StringKey.INPUT_REDEEM_ALREADY_USED_TITLE, StringKey.INPUT_REDEEM_ALREADY_USED_DESCRIPTION );
                }
            }, LocalizationProvider.GetString( StringKey.INPUT_REDEEM_CHECK_BUTTON ) );
    }

    public void OnShopButtonClick()
    {
        ScreenController.Instance.Show<ShopPanel>( false ).Init( ShopTabEnum.ParcelTab );
    }

    public void OnProfileClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        BackgroundClicked();
        // Opens the collection's channel link only when one is set.
        if ( characterCollectionModel != null && !string.IsNullOrEmpty( characterCollectionModel.YoutubeChanelUrl ) )
        {
            Application.OpenURL( characterCollectionModel.YoutubeChanelUrl );
        }
    }

    private void OnCharacterSellClicked( CharacterModel _characterModel )
    {
        SoundsPlayer.Instance.OnButtonClick();
        InventoryManager.SellCharacterProcess( _characterModel, () =>
        {
            // Redraws the pages once the sale finishes, so the slots reflect the new inventory.
            scrollRectExtentionArenaModel.InvalidateUI();
        } );
    }

    private void OnCharacterUpgradeClicked( CharacterModel _characterModel )
    {
        SoundsPlayer.Instance.OnButtonClick();
        Callbacks.EmptyCallback _onComplete = () =>
        {
            scrollRectExtentionArenaModel.InvalidateUI();
        };

        InventoryManager.CharacterUpgadeFlow( _characterModel.ID, _onComplete );
    }

    private void OnCharacterGetInfoClicked( CharacterModel _characterModel )
    {
        SoundsPlayer.Instance.OnButtonClick();
        BackgroundClicked();
        ScreenController.Instance.Show<CharacterDetailInfoPanel>(false).Init( _characterModel );
    }

    private void OnUseDeathTicket( CharacterModel _characterModel, bool videoReduce )
    {
        InventoryManager.RestoreDeathCharacter( _characterModel, videoReduce );

        // Pages are redrawn right after the restore call, while sell and upgrade redraw inside
        // their completion callbacks.
        scrollRectExtentionArenaModel.InvalidateUI();
    }

    public void OnScrollValueChanged()
    {
        float _currentHorizontalNormalizedPosition = scrollRectExtentionArenaModel.ScrollRect.horizontalNormalizedPosition;
        float _deltaPosition = Mathf.Abs( lastScrollPosition - _currentHorizontalNormalizedPosition );

        // Small scroll jitter does not close the open selection. Only a move past scrollThreshold
        // counts, and it becomes the new reference position.
        if ( _deltaPosition > scrollThreshold )
        {
            lastScrollPosition = _currentHorizontalNormalizedPosition;
            BackgroundClicked();
        }
    }

    public void OnBackgroundClicked()
    {
        BackgroundClicked();
    }

    private void BackgroundClicked()
    {
        List<InventoryArenaView> _inventoryPages = scrollRectExtentionArenaModel.UIElementList;

        for ( int i = 0; i < _inventoryPages.Count; ++i )
        {
            InventoryArenaView _page = _inventoryPages[i];
            _page.BackgroundClick();
        }
    }

    protected override void OnChangeOrientation( Orientation _newOrientatio )
    {
        base.OnChangeOrientation( _newOrientatio );
        // Saves the page before RefreshScrollRect re-initializes the snap control, which then
        // returns to lastPage.
        lastPage = currentPage;
        RefreshScrollRect( _newOrientatio );
        BackgroundClicked();
    }

    protected void RefreshScrollRect( Orientation _newOrientatio )
    {
        // The vertical layout puts 106 pixels between pages; the horizontal one has none.
        scrollRectExtentionArenaModel.SpaceInPixels = (_newOrientatio == Orientation.Horizontal) ? 0 : 106;
        scrollRectExtentionArenaModel.ForceRecalculateContentSize();
        scrollRectExtentionArenaModel.InvalidateUI();
        // Reset after the relayout, so later scroll deltas are measured from the new position.
        lastScrollPosition = scrollRectExtentionArenaModel.ScrollRect.horizontalNormalizedPosition;

        horizontalScrollSnap.Init(pages, 0);
        horizontalScrollSnap.ShowScreenPage(lastPage);
    }

	public void PreviousScreen()
	{
		SoundsPlayer.Instance.OnButtonClick();
		// Uses Unity's null check on the component; the click sound plays either way.
		if (horizontalScrollSnap)
			horizontalScrollSnap.PreviousScreen();
	}

	public void NextScreen()
	{
		SoundsPlayer.Instance.OnButtonClick();
		if (horizontalScrollSnap)
			horizontalScrollSnap.NextScreen();
	}
}
