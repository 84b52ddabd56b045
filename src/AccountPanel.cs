/*
 * Shows which Google Play and Game Center accounts are linked to the player's PlayFab account, and
 * lets the player link, unlink or load progress through two connect managers. Enabling the panel
 * subscribes one shared set of handlers to both managers, and disabling it removes them. Each
 * handler gets an IAccounManager argument, so its popups can name the right service. A click asks
 * to confirm an unlink, or starts a link and posts an analytics event, or, when not logged in,
 * offers to sync with PlayFab. The buttons are locked while a request runs, and the handler that
 * receives the result unlocks them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using PlayFab;

/// <summary>
/// When this panel is added to a GameObject, Unity also adds a FacebookConnectManager to it, and
/// Unity won't remove that component while the panel is still there.
/// </summary>
[RequireComponent(typeof(FacebookConnectManager))]
public class AccountPanel : BasePanel
{
    #region STATE
    [SerializeField]
    private Button googleButton;

    [SerializeField]
    private Button gameCenterButton;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Text googleText;

    [SerializeField]
    private Text gameCenterText;

    [SerializeField]
    private Text playerID;

    [SerializeField]
    private TextMeshProUGUI loginHintText;


    /// <summary>
    /// Both connect managers must be assigned in the Inspector, because OnEnable uses them at once
    /// and a missing reference throws there.
    /// </summary>
    [SerializeField]
    private GoogleConnectManager googleConnectManager;
    [SerializeField]
    private GameCenterConnectManager gameCenterConnectManager;
    #endregion

    #region MONO_BEHAVIOUR
    /// <summary>
    /// Each += adds one more handler, so OnDisable must remove exactly the same twelve
    /// subscriptions. Without that, every re-enable would double the popups shown for a single
    /// result.
    /// </summary>
    private void OnEnable() // subscribe to events
    {
        // Google and Game Center share these handlers, and the handlers take the service name for
        // their popups from the IAccounManager argument they receive.
        googleConnectManager.OnSuccessLinkToCallback += OnSuccessLinkToAccount;
        googleConnectManager.OnFailLinkToCallback += OnFailLinkToAccount;

        googleConnectManager.OnSuccessUnlinkFromCallback += OnSuccessUnlinkFromAccount;
        googleConnectManager.OnFailUnlinkFromCallback += OnFailUnlinkFromAccount;

        googleConnectManager.OnSuccessLoadAccounCallback += OnSuccessLoadAccount;
        googleConnectManager.OnFailLoadAccountCallback += OnFailLoadAccount;

        gameCenterConnectManager.OnSuccessLinkToCallback += OnSuccessLinkToAccount;
        gameCenterConnectManager.OnFailLinkToCallback += OnFailLinkToAccount;

        gameCenterConnectManager.OnSuccessUnlinkFromCallback += OnSuccessUnlinkFromAccount;
        gameCenterConnectManager.OnFailUnlinkFromCallback += OnFailUnlinkFromAccount;

        gameCenterConnectManager.OnSuccessLoadAccounCallback += OnSuccessLoadAccount;
        gameCenterConnectManager.OnFailLoadAccountCallback += OnFailLoadAccount;
    }

    /// <summary>
    /// Matches OnEnable one to one. A handler left attached would keep calling into this panel
    /// while it is disabled.
    /// </summary>
    private void OnDisable() // unsubscribe from event
    {
        googleConnectManager.OnSuccessLinkToCallback -= OnSuccessLinkToAccount;
        googleConnectManager.OnFailLinkToCallback -= OnFailLinkToAccount;

        googleConnectManager.OnSuccessUnlinkFromCallback -= OnSuccessUnlinkFromAccount;
        googleConnectManager.OnFailUnlinkFromCallback -= OnFailUnlinkFromAccount;

        googleConnectManager.OnSuccessLoadAccounCallback -= OnSuccessLoadAccount;
        googleConnectManager.OnFailLoadAccountCallback -= OnFailLoadAccount;

        gameCenterConnectManager.OnSuccessLinkToCallback -= OnSuccessLinkToAccount;
        gameCenterConnectManager.OnFailLinkToCallback -= OnFailLinkToAccount;

        gameCenterConnectManager.OnSuccessUnlinkFromCallback -= OnSuccessUnlinkFromAccount;
        gameCenterConnectManager.OnFailUnlinkFromCallback -= OnFailUnlinkFromAccount;

        gameCenterConnectManager.OnSuccessLoadAccounCallback -= OnSuccessLoadAccount;
        gameCenterConnectManager.OnFailLoadAccountCallback -= OnFailLoadAccount;
    }
    #endregion

    #region UI
    /// <summary>
    /// Locks or unlocks only the Google and close buttons. Callers pass false before they start a
    /// request, and the result handlers pass true, so the player can't start a second request or
    /// leave the panel during one.
    /// </summary>
    private void SetInteractebleState(bool _newInteractebleState)
    {
        googleButton.interactable = _newInteractebleState;
        closeButton.interactable = _newInteractebleState;
    }

    /// <summary>
    /// Does one of three things. Offline, it offers a PlayFab sync. Online and linked, it asks the
    /// player to confirm the unlink. Online and not linked, it starts linking at once.
    /// </summary>
    public void OnGoogleConnectButtonClick() // connect / disconnect GOOGLEplay account
    {
        SoundsPlayer.Instance.OnButtonClick();

        // UserLogedIn is read again on every click, so after a login made through the sync popup,
        // the next click takes the link branch.
        if (AccountManager.UserLogedIn) // we are connected to playfab server (NORMAL CONNECTION)
        {
            bool linkedWithAccount = PlayerData.Instance.AccountManager.AccountLinkedWithGoogle();

            if (linkedWithAccount) // this account already connected to GOOGLEplay account. We need to unlink it
            {
                // The unlink runs only through OnUnlinkGoogleAccountClick, which is passed as the
                // popup's action with the unlink caption. The warning text gets the service name
                // from googleConnectManager.Name.
                ConfirmPopupPanel popup = MainController.ShowConfirmPopup(
                                                                           ResourcesManager.GetSprite("title_unlink account"),
                                                                           string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK_WARNING),
                                                                                                                         googleConnectManager.Name),
                                                                           OnUnlinkGoogleAccountClick,
                                                                           LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK),
                                                                           okButtonText: LocalizationProvider.GetString(StringKey.CANCEL)
                                                                           );

                popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_warning"));
                popup.SetConfirmButtonSprite(ResourcesManager.GetSprite("buttons_vi"));
                popup.SetCancelButtonSprite(ResourcesManager.GetSprite("buttons_gr"));
            }
            else // this account is not connected to GOOGLEplay account. We need to link it
            {
                // The buttons stay locked until OnSuccessLinkToAccount or OnFailLinkToAccount
                // runs.
                SetInteractebleState(false);

                googleConnectManager.StartConnect();

				//GA custom event
				string eventName = "social_linked";
				// The event is posted as soon as linking starts, before the result is known, so it
				// records the attempt and not the outcome. Both callbacks only write to the log.
				Dictionary<string,object> eventBody = new Dictionary<string,object> { {"AccountType","GooglePlay"},{"Operation","Link"} };
				PlayfabWrapper.PostCustomEvent(eventName,eventBody,
					(WriteEventResponse data)=>
					{
						Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
					},
					(PlayFabError error)=>
					{
						Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
					});
            }
        }
        else // we are connected on local machine ONLY (OFFLINE mode)
        {
            // Nothing can be linked without a PlayFab login, so the player is offered
            // TrySyncWithPlayfabServerCallback instead.
            ConfirmPopupPanel popup = MainController.ShowConfirmPopup(
                                                                      ResourcesManager.GetSprite("title_account_sync"),
                                                                      LocalizationProvider.GetString(StringKey.ACCOUNT_LOAD_SYNC_MSG),
                                                                      TrySyncWithPlayfabServerCallback,
                                                                      LocalizationProvider.GetString(StringKey.ACCOUNT_SYNC)
                                                                      );

            popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_no connection"));
        }
    }

    /// <summary>
    /// Runs when the player confirms the unlink popup. The buttons stay locked until one of the
    /// unlink handlers runs.
    /// </summary>
    private void OnUnlinkGoogleAccountClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        SetInteractebleState(false);

        googleConnectManager.Unlink();

		//GA custom event
		string eventName = "social_linked";
		// This is the same social_linked event as for linking; Operation set to Unlink tells the
		// two apart.
		Dictionary<string,object> eventBody = new Dictionary<string,object> { {"AccountType","GooglePlay"},{"Operation","Unlink"} };
		PlayfabWrapper.PostCustomEvent(eventName,eventBody,
			(WriteEventResponse data)=>
			{
				Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
			},
			(PlayFabError error)=>
			{
				Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
			});
    }

    /// <summary>
    /// Follows the same flow as the Google button, but uses gameCenterConnectManager and
    /// AccountLinkedWithGameCenter.
    /// </summary>
    public void OnGameCenterConnectButtonClick() // connect / disconnect GameCenter account
    {
        SoundsPlayer.Instance.OnButtonClick();

        if (AccountManager.UserLogedIn) // we are connected to playfab server (NORMAL CONNECTION)
        {
            bool linkedWithAccount = PlayerData.Instance.AccountManager.AccountLinkedWithGameCenter();

            if (linkedWithAccount) // this account already connected to GameCenter account. We need to unlink it
            {
                ConfirmPopupPanel popup = MainController.ShowConfirmPopup(
                                                                       ResourcesManager.GetSprite("title_unlink account"),
                                                                       string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK_WARNING),
                                                                                                                     gameCenterConnectManager.Name),
                                                                       OnUnlinkGamecenterAccountClick,
                                                                       LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK),
                                                                       okButtonText: LocalizationProvider.GetString(StringKey.CANCEL)
                                                                       );

                popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_warning"));
                popup.SetConfirmButtonSprite(ResourcesManager.GetSprite("buttons_vi"));
                popup.SetCancelButtonSprite(ResourcesManager.GetSprite("buttons_gr"));
            }
            else // this account is not connected to GameCenter account. We need to link it
            {
                // SetInteractebleState doesn't change gameCenterButton, so only the Google and
                // close buttons are locked while the Game Center link runs.
                SetInteractebleState(false);

                gameCenterConnectManager.StartConnect();
                
				//GA custom event
				string eventName = "social_linked";
				// This uses the same event name as Google; AccountType set to GameCenter tells
				// them apart.
				Dictionary<string,object> eventBody = new Dictionary<string,object> { {"AccountType","GameCenter"},{"Operation","Link"} };
				PlayfabWrapper.PostCustomEvent(eventName,eventBody,
					(WriteEventResponse data)=>
					{
						Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
					},
					(PlayFabError error)=>
					{
						Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
					});
            }
        }
        else // we are connected on local machine ONLY (OFFLINE mode)
        {
            ConfirmPopupPanel popup = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"),
                                                                   LocalizationProvider.GetString(StringKey.ACCOUNT_LOAD_SYNC_MSG),
                                                                   TrySyncWithPlayfabServerCallback,
                                                                   LocalizationProvider.GetString(StringKey.ACCOUNT_SYNC)
                                                                   );

            popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_no connection"));
        }
    }

    /// <summary>
    /// Runs when the Game Center unlink popup is confirmed, and otherwise matches the Google
    /// unlink.
    /// </summary>
    private void OnUnlinkGamecenterAccountClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        SetInteractebleState(false);

        gameCenterConnectManager.Unlink();

		//GA custom event
		string eventName = "social_linked";
		Dictionary<string,object> eventBody = new Dictionary<string,object> { {"AccountType","GameCenter"},{"Operation","Unlink"} };
		PlayfabWrapper.PostCustomEvent(eventName,eventBody,
			(WriteEventResponse data)=>
			{
				Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
			},
			(PlayFabError error)=>
			{
				Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
			});
    }
    #endregion

    #region FB_CONNECTION_MANAGING
    /// <summary>
    /// Runs after a successful link from either manager. UpdateUI waits for the GetAccountInfo
    /// success callback, because it reads the link state from PlayerData. No failure callback is
    /// passed. The success popup appears at once and doesn't wait for that request.
    /// </summary>
    private void OnSuccessLinkToAccount(IAccounManager accounManager)
    {
        SetInteractebleState(true);

        PlayerData.Instance.GetAccountInfo(result => { UpdateUI(); }, null);

        ConfirmPopupPanel popup = MainController.ShowConfirmPopup(
                                                                  ResourcesManager.GetSprite("title_account_sync"),
                                                                  string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_LINKED), accounManager.Name)
                                                                  );

        popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }

    /// <summary>
    /// A null error goes to the generic cannot-load popup, because the check for a claimed account
    /// tests for null first.
    /// </summary>
    private void OnFailLinkToAccount(IAccounManager accounManager, PlayFabError _error)
    {
        SetInteractebleState(true);

        // For example, if the chosen Google account is already linked to another PlayFab account,
        // the player can confirm and load that account's progress instead of linking.
        if (_error != null && _error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed) // if the linked account already claimed on another playfab account
        {
            ConfirmPopupPanel loadProgressPopup = MainController.ShowConfirmPopup(
                                                                         ResourcesManager.GetSprite("title_account_sync"),
                                                                         string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_LINKED_ON_OTHER_DEVICE),
                                                                                                                       accounManager.Name,
                                                                                                                       System.Environment.NewLine
                                                                                                                       ),
                                                                         () =>
                                                                         {
                                                                             // This locks the buttons before the load
                                                                             // starts. They stay locked while
                                                                             // LoadProgressFromAccount runs, and the load
                                                                             // handlers enable them again.
                                                                             SetInteractebleState(false);
                                                                             accounManager.LoadProgressFromAccount();
                                                                         },
                                                                         LocalizationProvider.GetString(StringKey.ACCOUNT_SYNC)
                                                                         );

            loadProgressPopup.AddDescriptionIcon("icon_desc_warning");
        }
        else
        {
            // Any other failure only shows a message naming the service; the player can try the
            // link again with the same button.
            ConfirmPopupPanel popup = MainController.ShowConfirmPopup(
                                                                      ResourcesManager.GetSprite("title_account_sync"),
                                                                      string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_CANT_LOAD), accounManager.Name)
                                                                      );

            popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_no connection"));
        }
    }

    /// <summary>
    /// Handles the result of a progress load, such as the one started from the claimed-account
    /// popup. UpdateUI runs here directly, with no GetAccountInfo refresh first.
    /// </summary>
    private void OnSuccessLoadAccount(IAccounManager accounManager)
    {
        SetInteractebleState(true);
        UpdateUI();

        ConfirmPopupPanel popup = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"),
                                                                  string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_LOADED), accounManager.Name)
                                                                  );

        popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }

    /// <summary>
    /// Even after a failed load, the buttons are unlocked and the labels rebuilt, so the panel can
    /// be used again.
    /// </summary>
    private void OnFailLoadAccount(IAccounManager accounManager)
    {
        SetInteractebleState(true);
        UpdateUI();

        ConfirmPopupPanel popup = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"),
                                                                  string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_LOADED), accounManager.Name)
                                                                  );

        popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_fail"));
    }

    /// <summary>
    /// Works like a successful link: the labels are rebuilt after GetAccountInfo returns, and the
    /// popup is shown at once.
    /// </summary>
    private void OnSuccessUnlinkFromAccount(IAccounManager accounManager)
    {
        SetInteractebleState(true);

        PlayerData.Instance.GetAccountInfo(result => { UpdateUI(); }, null);

        ConfirmPopupPanel popup = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_unlink account"),
                                                                  string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_UNLINKED), accounManager.Name)
                                                                  );

        popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }

    /// <summary>
    /// Shows the same message for any unlink failure, naming the service that failed.
    /// </summary>
    private void OnFailUnlinkFromAccount(IAccounManager accounManager, PlayFabError _error)
    {
        SetInteractebleState(true);

        ConfirmPopupPanel popup = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_unlink account"),
                                                                  string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_UNLINK), accounManager.Name)
                                                                  );

        popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }
    #endregion

    #region CONNECTION_LISTENING
    /// <summary>
    /// Acts only while the player isn't logged in. The failure popup passes this same method as its
    /// action, so the player can retry as often as they like. On both success and failure, the
    /// buttons are unlocked and the labels rebuilt.
    /// </summary>
    private void TrySyncWithPlayfabServerCallback()
    {
        SetInteractebleState(false);

        if (AccountManager.UserLogedIn == false)
        {
            PlayerData.Instance.LoginToPlayfab(result =>
            {
                SetInteractebleState(true);

                ConfirmPopupPanel popup = MainController.ShowConfirmPopup(
                                                                          ResourcesManager.GetSprite("title_account_sync"),
                                                                          LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_SYNC_SERVER)
                                                                          );

                popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));

                UpdateUI();
            },
            () =>
            {
                SetInteractebleState(true);

                ConfirmPopupPanel popup = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"),
                                                                          LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_SYNC_SERVER),
                                                                          TrySyncWithPlayfabServerCallback,
                                                                          LocalizationProvider.GetString(StringKey.ACCOUNT_SYNC)
                                                                          );

                popup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_no connection"));

                UpdateUI();
            });
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds both labels and the hint from PlayerData's current link state. The Google button is
    /// always shown and the Game Center button is always hidden, but the Game Center text is still
    /// set.
    /// </summary>
    private void UpdateUI()
    {
        googleButton.gameObject.SetActive(true);

        bool AccountLinkedWithGoogle = PlayerData.Instance.AccountManager.AccountLinkedWithGoogle();

        if (AccountLinkedWithGoogle)
        {
            // When Google is linked, the label shows the linked email instead of the login prompt.
            googleText.text = PlayerData.Instance.AccountManager.GetLinkedGoogleEmail();
        }
        else
        {
            googleText.text = string.Format(LocalizationProvider.GetString(StringKey.LOGIN_TO), LocalizationProvider.GetString(StringKey.GOOGLE));
        }

        gameCenterButton.gameObject.SetActive(false);

        bool AccountLinkedWithGameCenter = PlayerData.Instance.AccountManager.AccountLinkedWithGameCenter();

        if (AccountLinkedWithGameCenter)
        {
            // Shows the first seven characters of the linked Game Center id inside the LOGIN_TO
            // text. Substring needs the id to be at least seven characters long.
            string sys_id_name = PlayerData.Instance.AccountManager.GetLinkedGameCenterId().Substring(0, 7);

            gameCenterText.text = string.Format(LocalizationProvider.GetString(StringKey.LOGIN_TO), sys_id_name);
        }
        else
        {
            gameCenterText.text = string.Format(LocalizationProvider.GetString(StringKey.LOGIN_TO), LocalizationProvider.GetString(StringKey.GAME_CENTER));
        }

        SetupHintCaption();
    }

    /// <summary>
    /// The hint depends only on the Google link, and both keys it can use are the Android variants.
    /// </summary>
    private void SetupHintCaption()
    {
        if (PlayerData.Instance.AccountManager.AccountLinkedWithGoogle())
        {
            loginHintText.text = LocalizationProvider.GetString(StringKey.SETTINGS_ACOOUNT_LOGGED_HINT_LABEL_ANDROID);
        }
        else
        {
            loginHintText.text = LocalizationProvider.GetString(StringKey.SETTINGS_ACOOUNT_HINT_LABEL_ANDROID);
        }
    }

    /// <summary>
    /// The click sound plays after the base class has closed the panel.
    /// </summary>
    public override void Close()
    {
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    /// <summary>
    /// The labels are rebuilt on every Show, so they match the link state at the moment the panel
    /// opens. The player id comes from AccountManager.PlayFabId.
    /// </summary>
    public override void Show()
    {
        base.Show();
        UpdateUI();
        playerID.text = AccountManager.PlayFabId;
    }
}
