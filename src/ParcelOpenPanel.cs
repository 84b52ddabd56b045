/*
 * Runs the parcel-opening screen against PlayFab. Init resets the state and the click counter.
 * Enough taps on the parcel call AddContainer, which takes the parcel out of local data and asks
 * the server to add it as a container. On success, ContainerAdded and OnOpenParcel fetch the
 * inventory and consume the matching container instance. Each granted item is converted
 * asynchronously, and when the last one arrives ShowRewards fills the three reward slots and then
 * shows the next-parcel button. PlayerParcelsKeeper's waiting flag is set while a request is
 * pending and cleared by failures or ShowRewards; failures also show a popup whose close closes
 * the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ParcelOpenPanel : BasePanel
{
    /// <summary>
    /// Trigger fired on every tap by ShakeParcel.
    /// </summary>
    private const string ANIMATOR_KEY_SHAKE = "StartShake";

    /// <summary>
    /// Integer animator parameter that receives a ParcelOpenState cast to int, on both the parcel
    /// and the foreground animators.
    /// </summary>
    private const string ANIMATOR_KEY_STATE = "State";

    /// <summary>
    /// Rarity tints that ColorOnActorRarity returns for the reward effect images; any other rarity
    /// gets white.
    /// </summary>
    private static readonly Color Basic_COLOR = new Color32(68, 219, 75, 255);
    private static readonly Color Boujee_COLOR = new Color32(255, 208, 53, 255);
    private static readonly Color GOAT_COLOR = new Color32(255, 118, 219, 255);
    private static readonly Color LowKey_COLOR = new Color32(163, 232, 255, 255);
    /// <summary>
    /// Placeholder text until assigned: modelProcessedId is set in Init and sent as ParcelType in
    /// analytics; the other two are set in ContainerAdded and used to find and consume the
    /// container.
    /// </summary>
    private string modelProcessedId = "!!!empty!!!";
    private string modelToOpenName = "!!!empty!!!";
    private string modelToOpenCatalog = "!!!empty!!!";

    /// <summary>
    /// One group of effect images per reward slot (left, center, right); Init packs them into
    /// rawardsFXs by slot index.
    /// </summary>
    [SerializeField]
    private Image[] revardsFXLeft;
    [SerializeField]
    private Image[] revardsFXCenter;
    [SerializeField]
    private Image[] revardsFXRight;
    [SerializeField]
    public Button openParcelButton;
    [SerializeField]
    public GameObject backButtonGO;
    /// <summary>
    /// Taps ignored before a state advances. With 5, taps one to five return early (counter 5 down
    /// to 1), and tap six reaches the state logic.
    /// </summary>
    [SerializeField]
    private int clicksToProcessNext = 5;
    [SerializeField]
    private GameObject particleHitFx;
    [SerializeField]
    private Animator parcelAnimator;
    [SerializeField]
    private Animator parcelForegroundAnimator;

    [SerializeField]
    private Sprite foregroundSpriteHorizontal;
    [SerializeField]
    private Sprite foregroundSpriteVertical;
    [SerializeField]
    private Image foregroundImage;

    /// <summary>
    /// Reward views indexed by slot 0 to 2; ShowRewards initialises one per shown reward.
    /// </summary>
    [SerializeField]
    private List<GachaRewardItem> gachaRewardItem;

    [SerializeField]
    private GameObject nextParcelGameobj;

    /// <summary>
    /// Slot index 0 is left, 1 center and 2 right, filled in Init. ShowRewards indexes it by reward
    /// position, so only the first three rewards get effects.
    /// </summary>
    private Image[][] rawardsFXs = new Image[3][];

    private Callbacks.EmptyCallback onClose;
    private Callbacks.EmptyCallback onbackButtonClose;

    private ParcelModel modelToShow;
    private List<ParcelOpenedModel> openedModels;

    private ParcelOpenState _stateIndex;
    /// <summary>
    /// Every assignment also reloads clicksLeft, so each state change restarts the tap count.
    /// </summary>
    private ParcelOpenState stateIndex
    {
        get { return _stateIndex; }
        set
        {
            _stateIndex = value;
            clicksLeft = clicksToProcessNext;
        }
    }

    private int clicksLeft;
    /// <summary>
    /// Granted items still awaiting conversion; set in ProcessConsumeContainer and counted down in
    /// ProcessConsumingItem.
    /// </summary>
    private int itemsInCurrentContainer;

    /// <summary>
    /// Must run before any tap, because it fills rawardsFXs and creates openedModels. It returns
    /// the panel so it can be chained after Show, as OnNextPurcelClick does.
    /// </summary>
    public ParcelOpenPanel Init(ParcelModel _parcelModelToProcess, Callbacks.EmptyCallback _onClose, Callbacks.EmptyCallback _onbackButtonClose = null)
    {
        nextParcelGameobj.SetActive(false);
        stateIndex = ParcelOpenState.Start;
        onClose = _onClose;
        modelToShow = _parcelModelToProcess;
        modelProcessedId = modelToShow.ContainerName;
        onbackButtonClose = _onbackButtonClose;

        rawardsFXs[0] = revardsFXLeft;
        rawardsFXs[1] = revardsFXCenter;
        rawardsFXs[2] = revardsFXRight;

        openedModels = new List<ParcelOpenedModel>();

        this.openParcelButton.interactable = true;

        return this;
    }

    public void OnParcelClick()
    {
        ShakeParcel();

        GameObject particalesGameObj = Instantiate(particleHitFx, transform);
        // Maps the mouse pixel position to reference-resolution units centred on the panel. With a
        // 1080-pixel-wide screen, a 1920 reference width and the mouse at x = 540, the result is
        // 540 / 1080 * 1920 - 960 = 0, the centre.
        particalesGameObj.transform.localPosition = new Vector3(Input.mousePosition.x / Screen.width * UIRoot.Instance.Scaler.referenceResolution.x - UIRoot.Instance.Scaler.referenceResolution.x / 2, Input.mousePosition.y / Screen.height * UIRoot.Instance.Scaler.referenceResolution.y - UIRoot.Instance.Scaler.referenceResolution.y / 2);

        // The post-decrement compares before subtracting, so the check fails only when the counter
        // is already 0. The reset then replaces the -1 it leaves.
        if (clicksLeft-- > 0) return;
        clicksLeft = clicksToProcessNext;

        // Sends the state as it is before AddContainer changes it, so the animator shows the stage
        // that was just completed.
        SetParcelState(stateIndex);

        // While any parcel request is pending, taps only shake and spawn particles.
        if (PlayerParcelsKeeper.IsWaitingParcel) return;

        // Only the Start state starts the server flow. Later states come from callbacks, so taps
        // in them change nothing else.
        switch (stateIndex)
        {
            case ParcelOpenState.Start:
                AddContainer(modelToShow);
                break;

            default:
                break;
        }
    }

    public void ShakeParcel()
    {
        parcelAnimator.SetTrigger(ANIMATOR_KEY_SHAKE);
    }

    public void SetParcelState(ParcelOpenState stateIndex)
    {
        parcelAnimator.SetInteger(ANIMATOR_KEY_STATE, (int)stateIndex);
    }

    public void SetParcelForegroundState(ParcelOpenState stateIndex)
    {
        parcelForegroundAnimator.SetInteger(ANIMATOR_KEY_STATE, (int)stateIndex);
    }

    public void AddContainer(ParcelModel _modelToAdd)
    {
        // The waiting flag blocks new taps from starting a second request. ContainerAddingFailed
        // re-adds the parcel removed here.
        PlayerParcelsKeeper.SetWaitingParcel(true);
        // avoid container opening error 
        PlayerData.Instance.DataModel.Parcels.Remove(modelToShow.ContainerName);
        PlayerData.Instance.SaveLocal();

        AccountManager.AddContainer(_modelToAdd.ContainerName, _modelToAdd.ContainerCatalog, ContainerAdded, ContainerAddingFailed);
        // Setting the state also reloads clicksLeft.
        stateIndex = ParcelOpenState.ContainerAdding;
    }

    /// <summary>
    /// Fetches the whole inventory because the container instance id is needed to consume it;
    /// ProcessPlayerInventory searches the result.
    /// </summary>
    public void OnOpenParcel()
    {
        stateIndex = ParcelOpenState.OpenParcelRequest;

        AccountManager.GetUserInventory(ProcessPlayerInventory, ProcessPlayerInventoryFailed);
    }

    /// <summary>
    /// Runs both callbacks after the base close. OnNextPurcelClick calls base.Close directly, so it
    /// skips these and passes them on to the next panel instead.
    /// </summary>
    public override void Close()
    {
        SoundsPlayer.Instance.OnButtonClick();
        base.Close();
        if (onClose != null)
        {
            onClose();
        }

        if (onbackButtonClose != null)
        {
            onbackButtonClose();
        }
    }

    /// <summary>
    /// Local data is saved when the app is paused, so a parcel removed in AddContainer stays
    /// removed if the process ends mid-request.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
            PlayerData.Instance.SaveLocalData();
    }

    /// <summary>
    /// Stores the name and catalog that ProcessPlayerInventory matches, then goes straight on to
    /// opening.
    /// </summary>
    private void ContainerAdded(string _containerName)
    {
        stateIndex = ParcelOpenState.ContainerAdded;
        EventsSystem.ProccessEvent(new ParcelOpenEvent());
        modelToOpenName = modelToShow.ContainerName;
        modelToOpenCatalog = modelToShow.ContainerCatalog;
        OnOpenParcel();
    }

    private void ContainerAddingFailed(PlayFabError error)
    {
        // Clears the flag and puts the parcel back with the same name that AddContainer removed,
        // then saves, so the player keeps it.
        PlayerParcelsKeeper.SetWaitingParcel(false);

        PlayerData.Instance.DataModel.Parcels.Add(modelToShow.ContainerName, 1, true);
        PlayerData.Instance.SaveLocal();
        Logger.Log(LogMode.Error, LoggerLogType.Playfab, "failed to add container, return to player ");
        // The local data is already restored above, so only the popup is skipped when the panel is
        // gone or hidden.
        if (this.gameObject == null || !this.gameObject.activeInHierarchy)
            return;

        MainController.ShowConfirmPopup(StringKey.FAILED_TO_OPEN_PARCEL_TITLE, StringKey.FAILED_TO_OPEN_PARCEL_DESCRIPTION)
            .AddCloseActions(Close);
        AccountManager.ProcessError(error, null, () => { });
    }

    private void ProcessPlayerInventory(GetUserInventoryResult inventory)
    {
        // Every instance whose ItemId matches is consumed, and each success calls
        // ProcessConsumeContainer. If none matches, nothing further is started from here.
        for (int i = 0; i < inventory.Inventory.Count; i++)
        {
            var item = inventory.Inventory[i];
            if (item.ItemId == modelToOpenName)
            {
                PlayfabWrapper.ConsumeContainer(item.ItemInstanceId, modelToOpenCatalog, ProcessConsumeContainer, ProcessConsumeContainerError);
            }
        }
    }

    private void ProcessPlayerInventoryFailed(PlayFabError error)
    {
        // Clears the waiting flag before the UI check, so taps are unblocked even if no popup is
        // shown.
        PlayerParcelsKeeper.SetWaitingParcel(false);
        if (this.gameObject == null || !this.gameObject.activeInHierarchy)
            return;

        MainController.ShowConfirmPopup(StringKey.FAILED_TO_OPEN_PARCEL_TITLE, StringKey.FAILED_TO_OPEN_PARCEL_DESCRIPTION)
          .AddCloseActions(Close);
        AccountManager.ProcessError(error, null, () => { });
    }

    /// <summary>
    /// Items are converted through InventoryManager with ProcessConsumingItem as the callback.
    /// Virtual currency from the grant is added to local cash here.
    /// </summary>
    private void ProcessConsumeContainer(UnlockContainerItemResult _grantedContainer)
    {
        // Counts the items still to convert; ProcessConsumingItem decrements it and reveals when
        // it reaches zero. An empty grant is revealed directly below.
        itemsInCurrentContainer = _grantedContainer.GrantedItems.Count;
        List<string> itemsIdColl = new List<string>();
        foreach (var item in _grantedContainer.GrantedItems)
        {
            InventoryManager.ConvertPlayfabInventoryItem(item, ProcessConsumingItem);
            itemsIdColl.Add(item.ItemId);
        }

        // With nothing to convert, no ProcessConsumingItem call will come, so rewards are shown
        // here from the list as it stands, which Init created empty.
        if (_grantedContainer.GrantedItems.Count == 0)
        {
            // Unity's overloaded null check catches a destroyed panel. In that case only the
            // waiting flag is cleared, since the rewards coroutine cannot run.
            if (this != null && this.gameObject != null)
            {
                StartCoroutine(ShowRewards(openedModels, CheckToShowOpenNextParcelButton));
                stateIndex = ParcelOpenState.ParcelItemsAdded;
                SetParcelState(stateIndex);
                SetParcelForegroundState(stateIndex);
            }
            else
            {
                PlayerParcelsKeeper.SetWaitingParcel(false);
            }
        }

        if (_grantedContainer.VirtualCurrency == null)
            return;

        foreach (var currency in _grantedContainer.VirtualCurrency)
        {
            // "CO" goes into the first Cash argument and "GE" into the second, each cast to int;
            // for example CO = 150 becomes AddCash(new Cash(150, 0)). Other keys are only logged.
            if (currency.Key == "CO")
            {
                PlayerData.Instance.DataModel.AddCash(new Cash((int)currency.Value, 0));
            }
            else if (currency.Key == "GE")
            {
                PlayerData.Instance.DataModel.AddCash(new Cash(0, (int)currency.Value));
            }
            else
            {
                Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("new currency added {0}-{1}", currency.Key, currency.Value));
            }
        }
    }

    private void ProcessConsumeContainerError(PlayFabError error)
    {
        PlayerParcelsKeeper.SetWaitingParcel(false);
        if (this.gameObject == null || !this.gameObject.activeInHierarchy)
            return;

        MainController.ShowConfirmPopup(StringKey.FAILED_TO_OPEN_PARCEL_TITLE, StringKey.FAILED_TO_OPEN_PARCEL_DESCRIPTION)
            .AddCloseActions(Close);
        AccountManager.ProcessError(error, null, () => { });
    }

    /// <summary>
    /// Collects each converted item and counts down. With three granted items the counter goes 3,
    /// 2, 1, 0, and the third call shows the rewards.
    /// </summary>
    private void ProcessConsumingItem(ParcelOpenedModel _itemAdded)
    {
        openedModels.Add(_itemAdded);
        itemsInCurrentContainer--;
        // If the panel is alive, the rewards are revealed here; otherwise the else branch passes
        // them to InventoryManager. Both paths post the same analytics event.
        if (itemsInCurrentContainer <= 0 && this != null && this.gameObject != null)
        {
            StartCoroutine(ShowRewards(openedModels, CheckToShowOpenNextParcelButton));
            stateIndex = ParcelOpenState.ParcelItemsAdded;
            SetParcelState(stateIndex);
            SetParcelForegroundState(stateIndex);

            // analytics parcel opened
            string eventName = "parcel_opened";
            // Each figure is the summed Amount of the opened models of one type.
            Dictionary<string, object> eventData = new Dictionary<string, object>() {
                                                { "ParcelType", modelProcessedId },
                                                { "CashReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Coins) },
                                                { "GemsReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Gems) },
                                                { "eSportsTicketsReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Tickets) },
                                                { "CharactersReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Characters) },
                                            };
            // The result of the post is only logged and does not affect the panel.
            PlayfabWrapper.PostCustomEvent(eventName, eventData, (data) =>
            {
                Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
            }, (error) =>
            {
                Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", (error != null ? error.ErrorMessage : "error is null"));
            });
        }
        else if (itemsInCurrentContainer <= 0)
        {
            // show items for fail
            InventoryManager.ShowRewardsFromFailedParcel(openedModels);
            // analytics parcel opened
            string eventName = "parcel_opened";
            Dictionary<string, object> eventData = new Dictionary<string, object>() {
                                                { "ParcelType", modelProcessedId },
                                                { "CashReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Coins) },
                                                { "GemsReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Gems) },
                                                { "eSportsTicketsReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Tickets) },
                                                { "CharactersReceived", StatsReceivedSum(openedModels, ParcelOpenedModelType.Characters) },
                                            };
            PlayfabWrapper.PostCustomEvent(eventName, eventData, (data) =>
            {
                Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
            }, (error) =>
            {
                Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", (error != null ? error.ErrorMessage : "error is null"));
            });
        }
    }

    /// <summary>
    /// Tutorial path with no server calls. Two characters and one ticket are granted locally,
    /// tutorial parcels are removed, and fixed models matching those grants are shown. modelToShow
    /// is cleared, so the tap flow must not run after this.
    /// </summary>
    public void ShowTutorialRewards(Callbacks.EmptyCallback openedCallback)
    {
        modelToShow = null;
        PlayerData.Instance.DataModel.Characters.OpenCharacter("AARAV_BARISTA", false);
        PlayerData.Instance.DataModel.Characters.OpenCharacter("SCIENTIST", false);
        PlayerData.Instance.DataModel.Tickets.AddTickets(TicketType.ESport_1, 1);
        PlayerData.Instance.DataModel.Parcels.RemoveAll("CONTAINER_TUTORIAL");

        StartCoroutine(ShowRewards(new List<ParcelOpenedModel>() {
                new ParcelOpenedModel() { Amount = 1, CharacterId = "AARAV_BARISTA", Rarity = ActorRarity.Basic, Type = ParcelOpenedModelType.Characters, FirstOpenCharacter = false },
                new ParcelOpenedModel() { Amount = 1, CharacterId = "SCIENTIST", Rarity = ActorRarity.LowKey, Type = ParcelOpenedModelType.Characters, FirstOpenCharacter = true },
                new ParcelOpenedModel() { Amount = 1, Rarity = ActorRarity.TECHNICAL, Type = ParcelOpenedModelType.Tickets, FirstOpenCharacter = true }
            }, openedCallback));
    }

    /// <summary>
    /// Clears the waiting flag first, so taps are unblocked even on an empty list. It waits one
    /// frame (yield return 0) before disabling the open button.
    /// </summary>
    private IEnumerator ShowRewards(List<ParcelOpenedModel> _openedModels, Callbacks.EmptyCallback openedCallback)
    {
        PlayerParcelsKeeper.SetWaitingParcel(false);
        yield return 0;
        this.openParcelButton.interactable = false;
        if (_openedModels != null && _openedModels.Count > 0)
        {
            Dictionary<string, int> characterDublicates = new Dictionary<string, int>();
            ParcelOpenedModel model;
            for (int i = 0; i < _openedModels.Count; i++)
            {
                // Only three slots exist, so rewards after the third are skipped for display and
                // for duplicate counting.
                if (i > 2)
                    continue;

                model = _openedModels[i];
                foreach (var image in rawardsFXs[i])
                    image.color = ColorOnActorRarity(model.Rarity);

                gachaRewardItem[i].Init(model);

                // Counts repeat characters by id, so two non-first copies of the same id give a
                // count of 2 and one duplicate panel.
                if (model.Type == ParcelOpenedModelType.Characters && !model.FirstOpenCharacter)
                {
                    if (characterDublicates.ContainsKey(model.CharacterId)) characterDublicates[model.CharacterId]++;
                    else characterDublicates[model.CharacterId] = 1;
                }
            }

            // The 8-second wait comes before the duplicate panels. The callback runs right after
            // the first one is shown, not when the chain ends.
            yield return new WaitForSeconds(8.0f);
            ShowCharactersDuvlication(characterDublicates);
        }

        if (openedCallback != null)
            openedCallback();
    }

    /// <summary>
    /// Shows the next-parcel button only while the local parcel collection still has entries.
    /// </summary>
    private void CheckToShowOpenNextParcelButton()
    {
        if (PlayerData.Instance.DataModel.Parcels.Count > 0)
        {
            nextParcelGameobj.SetActive(true);
        }
        else
        {
            nextParcelGameobj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows one duplicate panel at a time. The entry is removed before showing, and the panel's
    /// close action recurses with what remains, so the chain ends when the dictionary is empty. The
    /// order follows the dictionary's key enumeration.
    /// </summary>
    private void ShowCharactersDuvlication(Dictionary<string, int> characterDublicates)
    {
        if (characterDublicates == null || characterDublicates.Count == 0)
            return;

        var it = characterDublicates.Keys.GetEnumerator();

        if (!it.MoveNext()) return;

        string characterId = it.Current;
        int dublicateCount = characterDublicates[characterId];

        characterDublicates.Remove(characterId);

        CharacterModel model = InventoryManager.GetCharacterById(characterId);

        ScreenController.Instance.Show<ActorDublicatePanel>(false)
            .Init(model, dublicateCount)
            .AddCloseActions(() =>
            {
                ShowCharactersDuvlication(characterDublicates);
            });
    }

    /// <summary>
    /// Closes without the click sound or callbacks, then opens a fresh panel for the first local
    /// parcel and hands it the same callbacks, which run when that panel closes.
    /// </summary>
    public void OnNextPurcelClick()
    {
        base.Close();
        ParcelModel nextParcel = PlayerData.Instance.DataModel.Parcels.GetFirst();
        ScreenController.Instance.Show<ParcelOpenPanel>(true).Init(nextParcel, onClose, onbackButtonClose);
    }

    /// <summary>
    /// Adds Amount over the models of the given type; an empty list gives 0.
    /// </summary>
    private static int StatsReceivedSum(List<ParcelOpenedModel> openedModels, ParcelOpenedModelType type)
    {
        int result = 0;
        foreach (var model in openedModels)
        {
            if (model.Type == type)
                result += model.Amount;
        }

        return result;
    }

    public static Color ColorOnActorRarity(ActorRarity _rarity)
    {
        switch (_rarity)
        {
            case ActorRarity.Basic:
                return Basic_COLOR;
            case ActorRarity.Boujee:
                return Boujee_COLOR;
            case ActorRarity.GOAT:
                return GOAT_COLOR;
            case ActorRarity.LowKey:
                return LowKey_COLOR;
        }

        // Rarities without a case here, such as TECHNICAL used for tutorial tickets, get white.
        return Color.white;
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);

        // Only LandscapeLeft gets the horizontal sprite; every other orientation gets the vertical
        // one.
        foregroundImage.sprite = _newOrientatio == Orientation.LandscapeLeft ? foregroundSpriteHorizontal : foregroundSpriteVertical;
    }
}
