/*
 * Moves player inventory between the PlayFab platform and the local PlayerData model, and runs the
 * game's inventory actions: character upgrades, selling, death timers, squad selection and level
 * rerolls. Platform items are consumed through AccountManager and sorted by substrings of their
 * ItemId into characters, tickets, coins, gems or containers, and each result is reported as a
 * ParcelOpenedModel. ReloadPlayerInventory collects these results in the static inventoryList and
 * shows one reward popup once the expected count has arrived. The upgrade, sell and death-timer
 * flows show confirm popups whose callbacks change cash and characters, post an analytics event
 * through PlayfabWrapper and save. The battle squad is kept in PlayerPrefs from
 * StoreSelectedSquaddies until LoadSelectedSquaddies reads it and deletes the key.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

public static class InventoryManager
{
    /// <summary>
    /// Reads PlayerData.Instance on every access instead of caching it, so every method works on
    /// whatever instance is current at the moment of the call.
    /// </summary>
    private static PlayerData playerData
    {
        get
        {
            return PlayerData.Instance;
        }
    }

    /// <summary>
    /// Starts flow for character updating
    /// </summary>
    /// <param name="_id">Character ID (in characters dictionary)</param>
    /// <param name="_onSuccessUpgrade">On Succes update callback</param>
    public static void CharacterUpgadeFlow(string _id, Callbacks.EmptyCallback _onSuccessUpgrade)
    {
        // The branches below run in a fixed order: first the duplicate check, then the cash check,
        // then the full-price path. Only one branch leads on to a popup, and that popup's callback
        // charges the cash.
        CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(_id);
        //if we dont have enough characters, nothing happens
        if (!characterModel.HasRequiredDublicatesForUpdate())
        {
            return;
        }

        //if we dont have enough money for character upgrade then
        //show popup 
        if (!characterModel.HasRequiredCashForUpdate())
        {
            // extraMoneyNeeded is the part of the price the player's current cash cannot cover.
            // ConverToGems then expresses that shortfall in gems, so the player can be offered
            // gems in place of the missing coins.
            Cash extraMoneyNeeded = characterModel.SettingsActorModel.UpgradePrice.ExtraCashNeed(PlayerData.Instance.DataModel.Cash);
            Cash extraMoneyInGems = extraMoneyNeeded.ConverToGems();

            //not enough money and not enough mongy even if convert into gems
            if (extraMoneyNeeded.Gems > 0 || extraMoneyInGems.Gems > PlayerData.Instance.DataModel.Cash.Gems)
            {
                ConfirmPopupPanel notEno = MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TITLE),
                    LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_DESCRIPTION, extraMoneyNeeded),
                    () =>
                    {
                        ScreenController.Instance.Show<ShopPanel>().Init(ShopTabEnum.GoodiesTab);
                    },
                    LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TO_SHOP),
                    () => { },
                    LocalizationProvider.GetString(StringKey.CANCEL));
                // Turns off the click sound for this popup. It is called on the returned panel, so
                // it affects only this instance.
                notEno.SetupOnClickSoundState(false);
            }
            //we have enough in gems
            else
            {
                MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TITLE),
                                                LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_YOU_NEED_MORE_DESCRIPTION, extraMoneyNeeded),
                                                () =>
                                                {
                                                    // Charges what the player has in coins plus the gem
                                                    // equivalent of the missing part. For example, a
                                                    // price of 500 coins against 300 owned leaves a
                                                    // shortfall of 200 coins, so moneyNeeded becomes 300
                                                    // coins plus the gem value of 200 coins.
                                                    Cash moneyNeeded = characterModel.SettingsActorModel.UpgradePrice - extraMoneyNeeded + extraMoneyInGems;
                                                    Callbacks.EmptyCallback onSuccessUpgrade = () =>
                                                    {
                                                        // The charge is taken only after UpgradeActorPopup
                                                        // confirms. Closing the first popup with Cancel does
                                                        // nothing.
                                                        UpdateCharacter(_id, moneyNeeded);
                                                        if (_onSuccessUpgrade != null)
                                                        {
                                                            _onSuccessUpgrade();
                                                        }
                                                    };
                                                    //then show popup with price in coins and gems
                                                    //and request player to spend it all
                                                    ScreenController.Instance.Show<UpgradeActorPopup>().Init(onSuccessUpgrade, characterModel, moneyNeeded);
                                                },
                                                LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_USE_GEMS, extraMoneyInGems),
                                                () => { },
                                                LocalizationProvider.GetString(StringKey.CANCEL));
            }
            return;
        }

        // This is the path where the player can pay the full price. The whole UpgradePrice is
        // removed inside UpdateCharacter once the popup confirms.
        Callbacks.EmptyCallback onSuccessUpgradeAll = () =>
        {
            UpdateCharacter(_id, characterModel.SettingsActorModel.UpgradePrice);
            if (_onSuccessUpgrade != null)
            {
                _onSuccessUpgrade();
            }
        };

        //you have enough cash (not need to check) use it all

        {
            string formatedUpcharacterPrice = ".";
            // A free upgrade leaves just the closing period. A priced upgrade appends ", <price>."
            // so the sentence reads naturally in the localized description.
            if (!characterModel.SettingsActorModel.UpgradePrice.IsFree())
            {
                formatedUpcharacterPrice = string.Format(", {0}.", characterModel.SettingsActorModel.UpgradePrice.ToString());
            }

            string upgradeDescription = string.Format(LocalizationProvider.GetString(StringKey.INVENTORY_UPGRADE_DESC),
                characterModel.SettingsActorModel.GetName(),
                (characterModel.Level + 2), // displayed level
                characterModel.SettingsActorModel.DuplicatesAmountRequired,
                formatedUpcharacterPrice
                );


            ScreenController.Instance.Show<UpgradeActorPopup>().Init(onSuccessUpgradeAll, characterModel);
        }
    }
    /// <summary>
    /// Checks whether the character can be upgraded
    /// </summary>
    /// <returns>Can we upgrade this character for given chars</returns>
    private static bool CharacterCanBeUpgraded(string _id)
    {
        // Returns false as soon as the total maximum level is reached. Only after that does it
        // defer to the model's own CanBeUpdraded rule.
        CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(_id);
        if (characterModel.MaxLevelReached())//total max level
        {
            return false;
        }
        //overall has more actors in dictionary
        if (characterModel.CanBeUpdraded())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies an upgrade the player has already paid for: it upgrades the character, deducts
    /// upgadeCashPrice, reports the event and saves. The method returns true on every path.
    /// </summary>
    private static bool UpdateCharacter(string _id, Cash upgadeCashPrice)
    {
        CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(_id);
        // This value is read before UpgradeCharacter runs, so the analytics event reports the
        // duplicates required for the level being left.
        int currentDublicates = characterModel.SettingsActorModel.DuplicatesAmountRequired;
        CharacterModel newCharacter = playerData.DataModel.Characters.GetCharacterById(_id);
        newCharacter.UpgradeCharacter();
        // The cash deducted is whatever the caller passes in, which is either the full price or
        // the coins plus gems mix. This method does not check the price against the player's
        // balance.
        playerData.DataModel.RemoveCash(upgadeCashPrice);
        if (newCharacter.MaxLevelReached())
        {
            // When the upgrade reaches the maximum level, the remaining duplicates are shown and
            // then sold at once. SellCharacter credits DublicatesCount times SellPrice, provided
            // CanSellCharacter allows it.
            ScreenController.Instance.Show<ActorDublicatePanel>().Init(newCharacter, newCharacter.DublicatesCount());
            SellCharacter(_id);
        }

        //ANALYTIC 
        {
            string eventName = "character_upgraded";
            Dictionary<string, object> eventContent = new Dictionary<string, object>
            {
                { "DuplicatesSpent", currentDublicates },
                { "CoinsSpent", upgadeCashPrice.Coins },
                { "GemsSpent", upgadeCashPrice.Gems },
                { "LevelObtained", characterModel.Level },
                { "CharacterId", _id }
            };
            // The post runs fire-and-forget. Its success and failure callbacks only write to the
            // log and do not affect the upgrade or the save.
            PlayfabWrapper.PostCustomEvent(eventName, eventContent, data =>
            {
                Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
            }, error =>
            {
                Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
            }
        );
        }

        // A single SaveAll persists the upgrade, the cash removal and any sale. SellCharacter has
        // already saved once on the max-level path.
        playerData.SaveAll();
        return true;
    }

    public static bool HasTickets(TicketType _ticketType, int _count)
    {
        return playerData.DataModel.Tickets.HasTickets(_ticketType, _count);
    }

    /// <summary>
    /// Marks one character dead after a loss in battle. The characters dictionary is saved locally
    /// even when the id matches no character.
    /// </summary>
    public static void DeadInBattle(string _characterId)
    {
        CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(_characterId);
        if (characterModel != null)
        {
            characterModel.DieInBattle();
        }
        playerData.SaveCharactersDictionaryLocal();
    }
    /// <summary>
    /// Mirrors DeadInBattle. An unknown id is skipped, but the local save still happens.
    /// </summary>
    public static void ResurectInBattle(string _characterId)
    {
        CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(_characterId);
        if (characterModel != null)
        {
            characterModel.Resurrect();
        }
        playerData.SaveCharactersDictionaryLocal();
    }

    /// <summary>
    /// Checks the state of the dead characters
    /// </summary>
    public static void CheckDeadCharacters()
    {
        // Every character stored by StoreSelectedSquaddies and still in prefs is marked dead.
        // Because loading deletes the key, the same list is never applied twice.
        UpdateDeadCharacters(LoadSelectedSquaddies().ids);
        SaveLocal();
    }

    public static BattleActorsList LoadSelectedSquaddies()
    {
        BattleActorsList result = new BattleActorsList();
        // An absent key and an empty stored value both return an empty list without touching
        // prefs.
        string jsonList = PlayerPrefs.GetString(SELECTED_TO_BATTLE_SQADDIES, string.Empty);
        if (string.IsNullOrEmpty(jsonList))
        {
            return result;
        }

        try
        {
            // A parse failure is logged and the freshly constructed empty result is returned, so
            // callers always get a non-null list object.
            result = JsonUtility.FromJson<BattleActorsList>(jsonList);
        }
        catch (Exception exc)
        {
            Logger.LogError(exc.StackTrace);
        }
        // The key is deleted after every read that found data, including a failed parse. This
        // makes the stored squad a read-once value.
        CleenUpBattleActorList();
        return result;
    }

    public static void CleenUpBattleActorList() 
    {
        // PlayerPrefs.Save is called right away so that the removal persists even if the app stops
        // before Unity's own save.
        PlayerPrefs.DeleteKey(SELECTED_TO_BATTLE_SQADDIES);
        PlayerPrefs.Save();
    }

    public static void StoreSelectedSquaddies(List<ActorModel> modelsGameStarted)
    {
        BattleActorsList result = new BattleActorsList();
        // Only the IDs are stored. Each ActorModel is reduced to its ID, in list order.
        foreach (var model in modelsGameStarted)
        {
            result.ids.Add(model.ID);
        }
        PlayerPrefs.SetString(SELECTED_TO_BATTLE_SQADDIES, JsonUtility.ToJson(result));
        PlayerPrefs.Save(); //its importand to save in case of app closed from buildtab
    }

    /// <summary>
    /// Marks each listed id as dead. Ids with no matching character are skipped, and a null list is
    /// ignored. Nothing is saved here, and CheckDeadCharacters calls SaveLocal afterwards.
    /// </summary>
    public static void UpdateDeadCharacters(List<string> _deadCharactersList)
    {
        if (_deadCharactersList == null) return;
        for (int i = 0; i < _deadCharactersList.Count; i++)
        {
            string characterId = _deadCharactersList[i];
            CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(characterId);
            if (characterModel != null)
            {
                characterModel.DieInBattle();
            }
        }
    }

    public static void SellCharacterProcess(CharacterModel _characterModel, Callbacks.EmptyCallback _onSuccessSell = null)
    {
        // When CanSellCharacter is false, nothing happens and no callback is invoked.
        if (_characterModel.CanSellCharacter())
        {
            // The confirm text shows only SellPrice.Coins times DublicatesCount. SellCharacter
            // credits the full SellPrice Cash times the count.
            string sellMessgeDescription = string.Format(LocalizationProvider.GetString(StringKey.SELL_CONFIRM), _characterModel.SettingsActorModel.GetName(), _characterModel.SettingsActorModel.SellPrice.Coins*_characterModel.DublicatesCount());
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.CONFIRM), sellMessgeDescription, () =>
            {
                // The sale and the caller's callback run only when the sell button is pressed. The
                // cancel action is null.
                SellCharacter(_characterModel.ID);
                if (_onSuccessSell != null)
                {
                    _onSuccessSell();
                }
            }, LocalizationProvider.GetString(StringKey.SELL_BUTTON), null, LocalizationProvider.GetString(StringKey.CANCEL));
        }
    }

    public static bool HasCharacterById(string _id)
    {
        return playerData.DataModel.Characters.HasCharacterById(_id);
    }
    public static CharacterModel GetCharacterById(string _id)
    {
        return playerData.DataModel.Characters.GetCharacterById(_id);
    }

    /// <summary>
    /// Sells every duplicate of a character. It credits DublicatesCount multiplied by SellPrice,
    /// removes the character through the model and saves. It returns false, with no change, when
    /// CanSellCharacter refuses.
    /// </summary>
    public static bool SellCharacter(string _id)
    {
        CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(_id);
        if (!characterModel.CanSellCharacter())
        {
            return false;
        }

        // Cash is credited before the character is removed, so the duplicate count is still
        // available when the sum is computed.
        playerData.DataModel.AddCash(characterModel.DublicatesCount() * characterModel.SettingsActorModel.SellPrice);
        playerData.DataModel.Characters.SellCharacter(_id);
        playerData.SaveAll();
        return true;
    }

    #region Restore Character

    public static void RestoreDeathCharacter(CharacterModel _characterModel, bool videoReduce = false)
    {
        // A video reduction skips the affordability check entirely. Otherwise the player must hold
        // enough cash to pay for the whole remaining death time.
        if (videoReduce || CanReduceDeathTime(_characterModel))
        {
            ReduceDeathTime(_characterModel, videoReduce);
            SaveAll();
        }
        else
        {
            // When the player cannot afford the reduction, a popup offers a route to the Goodies
            // tab of the shop. Nothing is charged or changed.
            ConfirmPopupPanel notEno = MainController.ShowConfirmPopup(string.Empty, LocalizationProvider.GetString(StringKey.GET_TICKETS),
                                    () =>
                                    {
                                        ScreenController.Instance.Show<ShopPanel>().Init(ShopTabEnum.GoodiesTab);
                                    },
                                    LocalizationProvider.GetString(StringKey.GET_TICKETS),
                                    null,
                                    LocalizationProvider.GetString(StringKey.CANCEL));
            notEno.SetupOnClickSoundState(false);
        }
    }

    public static bool CanReduceDeathTime(CharacterModel characterModel)
    {
        // The price is TimeToCash of the remaining death time, using the character's cash mask,
        // compared against the player's full Cash. A null model always returns false.
        if (characterModel != null &&
           TimeUtil.TimeToCash((characterModel.DeathEndsAtDateTime - TimeUtil.UtcNow), characterModel.GetCashMask()) <= PlayerData.Instance.DataModel.Cash)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the video reduction length by rarity. Any rarity not listed, for example TECHNICAL,
    /// falls back to the Basic value.
    /// </summary>
    static int GetReductionTime(ActorRarity rarity)
    {
        switch (rarity)
        {
            case ActorRarity.Basic:
                return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_BASIC;
            case ActorRarity.LowKey:
                return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_LOWKEY;
            case ActorRarity.Boujee:
                return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_BOUJEE;
            case ActorRarity.GOAT:
                return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_GOAT;
        }
        return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_BASIC;
    }

    /// <param name="videoReduce"> if true need to skip mony check</param>
    static bool ReduceDeathTime(CharacterModel characterModel, bool videoReduce = false)
    {
        // Repeats the affordability check so that a direct call cannot charge a player who lacks
        // the cash. Passing videoReduce true bypasses the check.
        if (videoReduce || CanReduceDeathTime(characterModel))
        {
            // timeElapsed is the total death duration minus the time still remaining. For example,
            // with DeathInSeconds at 3600 and 900 seconds left, it is 2700.
            double timeElapsed = characterModel.SettingsActorModel.DeathInSeconds - (characterModel.DeathEndsAtDateTime - TimeUtil.UtcNow).TotalSeconds;
            Cash priceForUnit = new Cash();
            if (!videoReduce)
            { 
                // The price is recomputed here from a fresh UtcNow. It is removed before the timer
                // changes, so the charge applies to the remaining time as measured at this moment.
                priceForUnit = TimeUtil.TimeToCash((characterModel.DeathEndsAtDateTime - TimeUtil.UtcNow), characterModel.GetCashMask());
                PlayerData.Instance.DataModel.RemoveCash(priceForUnit);
            }

            if (videoReduce)
            {
                // The video path shortens the timer by the rarity-based number of seconds. The
                // paid path calls the parameterless overload.
                characterModel.ReduceDeathTime(GetReductionTime(characterModel.SettingsActorModel.Rarity));
            }
            else
            {
                characterModel.ReduceDeathTime();
            }

            //ANALYTIC 
            {
                string eventName = "death_timer_reduced";
                Dictionary<string, object> eventContent = new Dictionary<string, object>
            {
                { "CharacterId", characterModel.ID},
                { "CharacterLevel", characterModel.Level },
                { "CoinsSpent", priceForUnit.Coins },
                { "GemsSpent", priceForUnit.Gems },
                { "TimeElapsed", timeElapsed },
                { "AdsReduce", videoReduce }
            };
                PlayfabWrapper.PostCustomEvent(eventName, eventContent, data =>
                {
                    Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
                }, error =>
                {
                    Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
                }
            );
            }

            return true;
        }

        return false;
    }
    #endregion
    /// <summary>
    /// Sets the in-battle state of each listed character, skipping unknown ids. The list must not
    /// be null, and nothing is saved here.
    /// </summary>
    public static void UpdateUseInBattleCharacters(List<string> _useInBattleCharactersList)
    {
        for (int i = 0; i < _useInBattleCharactersList.Count; i++)
        {
            string characterId = _useInBattleCharactersList[i];
            CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(characterId);
            if (characterModel != null)
            {
                characterModel.UseInBattle();
            }
        }
    }
    public static bool HasCash(Cash _need)
    {
        return playerData.DataModel.HasCash(_need);
    }
    #region Add methods
    /// <summary>
    /// None of these add methods saves. Callers persist the change with SaveAll or SaveLocal.
    /// </summary>
    public static void AddTickets(TicketType _ticketType, int _count)
    {
        playerData.DataModel.Tickets.AddTickets(_ticketType, _count);
    }
    public static void AddCash(int _coins, int _gems)
    {
        playerData.DataModel.AddCash(new Cash(_coins, _gems));
    }
    public static void AddGems(int _gems)
    {
        // Every call writes the amount to the Unity error log before crediting the gems.
        Debug.LogError("Add gems " + _gems);
        playerData.DataModel.AddCash(new Cash(0, _gems));
    }
    #endregion

    public static void SaveAll()
    {
        playerData.SaveAll();
    }

    public static void SaveLocal()
    {
        playerData.SaveLocal();
    }

    #region Local player inventory data manipulations
    /// <summary>
    /// Sets the waiting-parcel flag, fetches the whole PlayFab inventory and converts each item.
    /// Results gather in inventoryList until their number matches the expected total, and the
    /// combined reward popup is then shown.
    /// </summary>
    public static void ReloadPlayerInventory()
    {
        PlayerParcelsKeeper.SetWaitingParcel(true);
        AccountManager.GetUserInventory(delegate (GetUserInventoryResult inventory)
        {
            // inventoryList is shared static state, so it is cleared before each reload. Without
            // this, results from a previous reload would count toward the new total.
            inventoryList.Clear();
            int initialCount = inventory.Inventory.Count;
            if (initialCount == 0)
            {
                // With an empty inventory no item callback will ever arrive, so the waiting flag
                // is cleared here.
                PlayerParcelsKeeper.SetWaitingParcel(false);
            }


            foreach (var item in inventory.Inventory)
            {
                if (item.ItemId.Contains("CONTAINER"))
                {
                    // A container counts as three results instead of one. For example, an
                    // inventory with one ticket and one container expects 1 + 3 = 4 results.
                    initialCount--; //remove initial container
                    initialCount += 3;
                    PlayerParcelsKeeper.SetWaitingParcel(true);
                }

                ConvertPlayfabInventoryItem(item, delegate(ParcelOpenedModel addedModel)
                {
                    // The lambda captures the initialCount variable itself, not a copy. A callback
                    // that runs after the loop therefore sees the fully adjusted total.
                    ShowRewardsFromFailedParcel(addedModel, initialCount);
                });
            }

            foreach (var currency in inventory.VirtualCurrency)
            {
                Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("currency {0}-{1}", currency.Key, currency.Value));
            }

        },
        null);
    }

    /// <summary>
    /// Adds one converted result to the shared list. The popup appears only when the list size
    /// equals initialCount exactly, and that is also when the waiting flag is cleared.
    /// </summary>
    private static void ShowRewardsFromFailedParcel(ParcelOpenedModel addedModel, int initialCount)
    {
        inventoryList.Add(addedModel);
        if (inventoryList.Count == initialCount)
        {
            PlayerParcelsKeeper.SetWaitingParcel(false);
            ShowRewardsFromFailedParcel(inventoryList);
        }
    }

    public static void ShowRewardsFromFailedParcel(List<ParcelOpenedModel> openedListToShow)
    {
        // A null or empty list shows no popup and leaves the waiting flag unchanged.
        if (openedListToShow != null && openedListToShow.Count>0)
        {
            string desctiption = "\n";

            int totalCoins = 0;
            int totalGems = 0;
            int totalTickets = 0;

            // Coins, gems and tickets are summed. Each character result adds its own ToString
            // line. ERROR results add nothing to the text.
            foreach (var rewardModel in openedListToShow)
            {
                if(rewardModel.Type == ParcelOpenedModelType.Coins)
                {
                    totalCoins += rewardModel.Amount;
                }
                else if (rewardModel.Type == ParcelOpenedModelType.Gems)
                {
                    totalGems += rewardModel.Amount;
                }
                else if (rewardModel.Type == ParcelOpenedModelType.Tickets)
                {
                    totalTickets += rewardModel.Amount;
                }
                else if (rewardModel.Type == ParcelOpenedModelType.Characters)
                {
                    desctiption += rewardModel.ToString() + "\n";
                }
            }
            if (totalGems>0)
            {
                // Each total becomes one line: a sprite tag, the amount in green, then a newline.
                // For example, 5 gems give "<sprite=1> <color=green>5</color> \n".
                desctiption += string.Format("{1} <color=green>{0}</color> {2}", totalGems, "<sprite=1>", "\n");
            }
            if (totalTickets > 0)
            {
                desctiption += string.Format("{1} <color=green>{0}</color> {2}", totalTickets, "<sprite=4>", "\n");
            }
            if (totalCoins > 0)
            {
                desctiption += string.Format("{1} <color=green>{0}</color> {2}", totalCoins, "<sprite=2>", "\n");
            }

            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.PARCEL_REWARD_FROM_INVENTORY_TITLE), LocalizationProvider.GetString(StringKey.PARCEL_REWARD_FROM_INVENTORY_DESCRIPTION, desctiption));
            PlayerParcelsKeeper.SetWaitingParcel(false);
        }
    }

    #region Add Stuff
    /// <summary>
    /// Copies character by _item.DisplayName to local data model
    /// </summary>
    private static ParcelOpenedModel AddCharacter(ItemInstance _itemToAdd)
    {
        // isNew is computed before OpenCharacter, so it reflects whether the player owned the
        // character before this grant.
        bool isNew = !PlayerData.Instance.DataModel.Characters.HasCharacterById(_itemToAdd.DisplayName);
        // The item's DisplayName is used as the character id. The result is saved immediately and
        // reported with an amount of 1.
        CharacterModel newCharacter = PlayerData.Instance.DataModel.Characters.OpenCharacter(_itemToAdd.DisplayName, postEvent: true);
        Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "character added ", _itemToAdd.DisplayName);
        PlayerData.Instance.SaveAll();
        return new ParcelOpenedModel(newCharacter.ID, isNew, "character added " + _itemToAdd.DisplayName, newCharacter.SettingsActorModel.Rarity, 1, ParcelOpenedModelType.Characters);
    }
    /// <summary>
    /// Expecting _item.DisplayName of tigget as "TICKTEYPEKEY:AMOUNT as "HBETA:2"
    /// </summary>
    private static ParcelOpenedModel AddTicket(ItemInstance _itemToAdd)
    {
        // The name must split on ':' into exactly two parts, for example "KEY:AMOUNT". "A:B:C" or
        // a name with no colon returns an ERROR model with amount 0, and no tickets are added.
        string[] parameters = _itemToAdd.DisplayName.Split(':');
        if (parameters.Length != 2)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad tikect setup");
            return new ParcelOpenedModel("bad tikect setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
        }
        TicketType ticketType = TicketModel.ParseTicketType(parameters[0]);
        // An unknown ticket key returns an ERROR model. Unlike the other two failure checks, this
        // one writes no log line.
        if (ticketType == TicketType.FailedToParse)
        {
            return new ParcelOpenedModel("bad tikect setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
        }
        int amount = 0;
        if (!int.TryParse(parameters[1], out amount))
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad tikect setup ", parameters[1], " is not int");
            return new ParcelOpenedModel("bad tikect setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
        }

        PlayerData.Instance.DataModel.Tickets.AddTickets(ticketType, amount);
        Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "ticket added ", _itemToAdd.DisplayName);
        PlayerData.Instance.SaveAll();
        return new ParcelOpenedModel("ticket added " + _itemToAdd.DisplayName, ActorRarity.TECHNICAL, amount, ParcelOpenedModelType.Tickets);
    }

    /// <summary>
    /// Expecting _item.DisplayName of coins picked from range as "AMOUNT:AMOUNT"
    /// eg. "300:300" 
    /// </summary>
    private static ParcelOpenedModel AddCoins(ItemInstance _itemToAdd)
    {
        // "MIN:MAX" gives the bounds for a random amount. Anything other than two parts returns an
        // ERROR model.
        string[] range = _itemToAdd.DisplayName.Split(':');
        if (range.Length != 2)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad coins setup ", _itemToAdd.DisplayName);
            return new ParcelOpenedModel("bad coins setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
        }
        int amountMin = 0;
        int amountMax = 0;
        int amount = 0;
        if (int.TryParse(range[0], out amountMin) && int.TryParse(range[1], out amountMax))
        {
            // The integer overload of Random.Range excludes the upper bound unless both bounds are
            // equal. "300:300" therefore gives 300, and "100:200" gives a value from 100 to 199.
            amount = UnityEngine.Random.Range(amountMin, amountMax);
        }
        // If either bound fails to parse, amount stays 0. The method still adds zero coins, saves
        // and returns a Coins model, not an ERROR one.
        Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "coins added ", amount);
        PlayerData.Instance.DataModel.AddCash(new Cash(amount, 0));
        PlayerData.Instance.SaveAll();
        return new ParcelOpenedModel("coins added " + amount, ActorRarity.TECHNICAL, amount, ParcelOpenedModelType.Coins);
    }

    /// <summary>
    /// Expecting _item.DisplayName of gems picked from range as "AMOUNT:AMOUNT"
    /// eg. "1:1" 
    /// </summary>
    private static ParcelOpenedModel AddGems(ItemInstance _itemToAdd)
    {
        string[] range = _itemToAdd.DisplayName.Split(':');
        if (range.Length != 2)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad gems setup ", _itemToAdd.DisplayName);
            return new ParcelOpenedModel("bad gems setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
        }
        int amountMin = 0;
        int amountMax = 0;
        int amount = 0;
        if (int.TryParse(range[0], out amountMin) && int.TryParse(range[1], out amountMax))
        {
            // Uses the same range rule as AddCoins. "1:1" yields exactly 1, and an unparsable
            // bound leaves 0 gems credited.
            amount = UnityEngine.Random.Range(amountMin, amountMax);
        }
        Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "gems added ", amount);
        PlayerData.Instance.DataModel.AddCash(new Cash(0, amount));
        PlayerData.Instance.SaveAll();
        return new ParcelOpenedModel("gems added " + amount, ActorRarity.TECHNICAL, amount, ParcelOpenedModelType.Gems);
    }

    #endregion

    #region Convert Platform Inventory items into Local Inventory items
    /// <summary>
    /// The ItemId is tested for substrings in a fixed order: CHARACTER, TICKET, COINS, GEMS, then
    /// CONTAINER, and the first match wins. Each kind except containers is first consumed on the
    /// server and only then added locally. Its result, or an ERROR model on failure, goes to
    /// _onAdded.
    /// </summary>
    public static void ConvertPlayfabInventoryItem(ItemInstance _item, Callbacks.ParcelOpenedModelCallback _onAdded)
    {
        //IS CHARACTER
        if (_item.ItemId.Contains("CHARACTER"))
        {
            ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
            {
                if (_onAdded != null)
                {
                    // The add runs whether or not a callback is given. _onAdded only decides
                    // whether the resulting model is passed on.
                    _onAdded(AddCharacter(item));
                }
                else
                {
                    AddCharacter(item);
                }

            }, ErrorHappenedOnAdd(_onAdded));
        }
        //IS TICKET
        else if (_item.ItemId.Contains("TICKET"))
        {
            ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
            {
                if (_onAdded != null)
                {
                    _onAdded(AddTicket(item));
                }
                else
                {
                    AddTicket(item);
                }
            }, ErrorHappenedOnAdd(_onAdded));
        }
        //IS COINS
        else if (_item.ItemId.Contains("COINS"))
        {
            ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
            {
                if (_onAdded != null)
                {
                    _onAdded(AddCoins(item));
                }
                else
                {
                    AddCoins(item);
                }
            }, ErrorHappenedOnAdd(_onAdded));
        }
        //IS GEMS
        else if (_item.ItemId.Contains("GEMS"))
        {
            ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
            {
                if (_onAdded != null)
                {
                    _onAdded(AddGems(item));
                }
                else
                {
                    AddGems(item);
                }
            }, ErrorHappenedOnAdd(_onAdded));
        }
        //IS CONTAINER
        else if (_item.ItemId.Contains("CONTAINER"))
        {
            // A container is opened and each granted item is routed back through this method with
            // the same _onAdded. The container itself reports no model. A failure here is only
            // logged through ErrorHappened and is not turned into an ERROR model.
            ConvertPlayfabInventoryContainerIntoItems(_item, null, ErrorHappened, _onAdded);
        }
        //IS OTHER
        else
        {
            // An unrecognised ItemId is reported as an ERROR model without any server call, so the
            // expected count in ReloadPlayerInventory still advances.
            ErrorHappenedOnAdd(_onAdded)("bad item " + _item.ItemId);
        }
    }

    /// <summary>
    /// Moves character from platform inventory to local inventory
    /// </summary>
    public static void ConvertPlayfabInventoryCharacterToPlayerData(ItemInstance _item, Callbacks.ItemInstanceCallback instanceReceived, Callbacks.StringCallback onFail)
    {
        // The local grant happens only inside the success callback, so an item is added to
        // PlayerData only after the server has consumed it.
        AccountManager.ConsumeItem(_item, (consumedItem) =>
        {
            if (instanceReceived != null)
            {
                instanceReceived(consumedItem);
            }
        },
        error =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not consume item ", _item.ItemId);
            if (onFail != null)
            {
                onFail(error.ErrorMessage);
            }
        });
    }

    /// <summary>
    /// Breaks container into items. Each items converted and stored into appropriate goodies
    /// </summary>
    public static void ConvertPlayfabInventoryContainerIntoItems(PlayFab.ClientModels.ItemInstance _item, Callbacks.UnlockContainerItemResultCallback unlockedItemResult, Callbacks.StringCallback onError, Callbacks.ParcelOpenedModelCallback _onAdded = null)
    {
        // Opens the container through AccountManager.ConsumeContainer with "Characters" as the
        // second argument. Each granted item is converted recursively, and the callback then
        // credits any virtual currency returned with the container.
        AccountManager.ConsumeContainer(_item.ItemInstanceId, "Characters", (result) =>
        {
            foreach (var newItem in result.GrantedItems)
            {
                Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("conteiner {0} opened with item {1}", _item.ItemId, newItem.ItemId));
                ConvertPlayfabInventoryItem(newItem, _onAdded);
            }

            if(result.VirtualCurrency != null)
            {
                foreach (var currency in result.VirtualCurrency)
                {
                    Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("currency added {0}-{1}", currency.Key, currency.Value));
                    // "CO" is credited as coins and "GE" as gems. Other currency keys are only
                    // logged. These credits do not call a save method and produce no
                    // ParcelOpenedModel.
                    if (currency.Key == "CO")
                    {
                        PlayerData.Instance.DataModel.AddCash(new Cash((int)currency.Value, 0));
                    }
                    else if (currency.Key == "GE")
                    {
                        PlayerData.Instance.DataModel.AddCash(new Cash(0, (int)currency.Value));
                    }
                }
            }
        
            // unlockedItemResult runs after every granted item has been dispatched, though their
            // own consume calls may still be pending.
            if (unlockedItemResult != null)
            {
                unlockedItemResult(result);
            }
        },
        error =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not consume container");
            if (onError != null)
            {
                onError(error.ErrorMessage);
            }
        });
    }
    #endregion
    #endregion

    #region State operations
    /// <summary>
    /// Returns array of character models, if actorModels contains actor models
    /// that have not relation to characters models then that location on the
    /// model comes within null
    /// </summary>
    public static List<CharacterModel> GetCharacterModels(List<ActorModel> actorModels)
    {
        // Ids with no matching character are left out, so the result can be shorter than the input
        // and contains no null entries.
        List<CharacterModel> characterModels = new List<CharacterModel>();
        for (int i = 0; i < actorModels.Count; i++)
        {
            string actorId = actorModels[i].ID;
            CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(actorId);
            if (characterModel != null)
            {
                characterModels.Add(characterModel);
            }
        }
        return characterModels;
    }

    /// <summary>
    /// Returns array of actor models, if characterModels contains character models
    /// that have not relation to actors models then that location on the
    /// model comes within null
    /// </summary>
    public static List<ActorModel> GetActorModels(List<CharacterModel> characterModels)
    {
        List<ActorModel> actorModels = new List<ActorModel>();
        for (int i = 0; i < characterModels.Count; i++)
        {
            // Each entry is a fresh CopyInitial of the character's settings model, and null copies
            // are skipped. Every element of characterModels must be non-null.
            ActorModel actorModel = characterModels[i].SettingsActorModel.CopyInitial();
            if (actorModel != null)
            {
                actorModels.Add(actorModel);
            }
        }
        return actorModels;
    }

    public static void SetLastSelectedCharacters(List<CharacterModel> _selectedCharacters, string _lastMatchedSquadBonusId)
    {
        SelectedCharactersCollection selectedCollection = new SelectedCharactersCollection();
        // The collection always holds exactly MAX_ACTORS_COUNT_IN_SNAKE slots. Extra characters
        // are ignored, and missing or null entries become empty slots. For example, 3 characters
        // against a limit of N fill slots 0 to 2 and mark the rest empty.
        for (int i = 0; i < PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE; i++)
        {
            SelectedCharacter selectedCharacter = new SelectedCharacter();
            //fill with actor
            if( i < _selectedCharacters.Count && _selectedCharacters[i] != null )
            {
                selectedCharacter.ID = _selectedCharacters[i].ID;
                selectedCharacter.IsEmpty = false;
            }
            //or mark as empty
            else
            {
                selectedCharacter.IsEmpty = true;
            }

            selectedCollection.SelectedCharacters.Add(selectedCharacter);
        }

        // mark selected bonus
        if (_lastMatchedSquadBonusId == null)
        {
            // A null bonus id is stored as an empty string, which keeps
            // GetLastSelectedSquadBonusMatchId from returning null.
            _lastMatchedSquadBonusId = string.Empty;
        }
        selectedCollection.LastSelectedSquadBonusID = _lastMatchedSquadBonusId;
        // The new collection replaces the previous one in the data model. This method does not
        // save.
        playerData.DataModel.SelectedCharacters = selectedCollection;
    }

    public static string GetLastSelectedSquadBonusMatchId()
    {
        // Never returns null. A missing collection and a null id both yield string.Empty.
        SelectedCharactersCollection collection = playerData.DataModel.SelectedCharacters;
        if (collection != null)
        {
            if (collection.LastSelectedSquadBonusID == null)
            {
                return string.Empty;
            }
            return collection.LastSelectedSquadBonusID;
        }

        return string.Empty;
    }

    public static void RemoveActorsFromLastSelectedCharacter(List<string> removedCharacters)
    {
        // Removed characters keep their slot, which is marked empty, so the positions of the
        // others do not shift. The collection must exist, because it is not null-checked.
        SelectedCharactersCollection collection = playerData.DataModel.SelectedCharacters;
        bool removedCharacdetAtLeastOneCharacter = false;
        for (int i = 0; i < collection.SelectedCharacters.Count; i++)
        {
            SelectedCharacter item = collection.SelectedCharacters[i];
            if(item.IsEmpty)
            {
                continue;
            }

            if( removedCharacters.Contains( item.ID ) )
            {
                removedCharacdetAtLeastOneCharacter = true;
                item.IsEmpty = true;
                item.ID = string.Empty;
            }
        }

        //reset match bonus
        if(removedCharacdetAtLeastOneCharacter)
        {
            // Clearing any member invalidates the stored squad bonus, so the bonus id is reset
            // once at least one slot was emptied.
            collection.LastSelectedSquadBonusID = string.Empty;
        }
    }

    public static List<CharacterModel> GetLastSelectedCharacters()
    {
        // Empty slots become null entries, which keeps the slot positions. A stored id whose
        // character no longer exists is logged and dropped, so the entries after it move up one
        // place.
        List<CharacterModel> characterModelList = new List<CharacterModel>();
        SelectedCharactersCollection collection = playerData.DataModel.SelectedCharacters;
        if (collection != null && collection.SelectedCharacters != null)
        {
            for (int i = 0; i < collection.SelectedCharacters.Count; i++)
            {
                if (!collection.SelectedCharacters[i].IsEmpty)
                {
                    string actorId = collection.SelectedCharacters[i].ID;
                    CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(actorId);
                    if (characterModel != null)
                    {
                        characterModelList.Add(characterModel);
                    }
                    else
                    {
                        Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "Try select not exist character from last selection list");
                    }
                }
                else
                {
                    characterModelList.Add(null);
                }
            }
        }
        return characterModelList;
    }

    public static PlayerDataRollLevelModel GetCurrentRollDataForLevel(string _levelName)
    {
        return playerData.DataModel.PlayerDataModelCommon.GetPlayerDataRollLevelModel(_levelName);
    }

    /// <summary>
    /// Returns a price, not a yes or no answer. The first roll on a level is free and comes back as
    /// a new empty Cash. Later rolls are priced by GetRollPrice.
    /// </summary>
    public static Cash CanRollOnLevel(string _levelName)
    {
        PlayerDataRollLevelModel playerDataRollLevelModel = GetCurrentRollDataForLevel(_levelName);
        //sutup new price
        if (playerDataRollLevelModel.Count == 0)
        {
            return new Cash();
        }

        return GetRollPrice(_levelName);
    }

    public static void RollOnLevel(string _levelName, LevelRollModel _levelRollModel)
    {
        PlayerDataRollLevelModel playerDataRollLevelModel = GetCurrentRollDataForLevel(_levelName);

        //setup for firsst free play
        if (playerDataRollLevelModel.Count == 0)
        {
            UpdateLevelRoll(playerDataRollLevelModel, _levelRollModel);
            playerData.SaveLocalData();
        }
        else
        {
            Cash cashRollPrice = new Cash(GetRollPrice(_levelName));
            //set new values for level change action
            if (playerData.DataModel.HasCash(cashRollPrice))
            {
                UpdateLevelRoll(playerDataRollLevelModel, _levelRollModel);
                // The level is generated before the cash is removed. Both changes are then written
                // by one SaveLocalData.
                PlayerData.Instance.DataModel.RemoveCash(cashRollPrice);
                playerData.SaveLocalData();
            }
        }
    }

    /// <summary>
    /// Zeroing Count makes the next roll on this level free again, and its other fields are cleared
    /// with it.
    /// </summary>
    public static void RollResetForLevel(string _levelName)
    {
        PlayerDataRollLevelModel playerDataRollLevelModel = GetCurrentRollDataForLevel(_levelName);
        playerDataRollLevelModel.Count = 0;
        playerDataRollLevelModel.Difficulty = 0;
        playerDataRollLevelModel.GameObjective = 0;
        playerDataRollLevelModel.Loot = 0;
        playerData.SaveLocalData();
    }

    public static Cash GetRollPrice(string _levelName)
    {
        PlayerDataRollLevelModel playerDataRollLevelModel = GetCurrentRollDataForLevel(_levelName);
        //free setup for first
        if (playerDataRollLevelModel.Count == 0)
        {
            return new Cash();
        }

        // The price depends on how many rolls have been made. For example, after the free first
        // roll Count is 1, so the next price is GetReRollTryPrice(1).
        return SettingsProvider.Instance.ReRollCollection.GetReRollTryPrice(playerDataRollLevelModel.Count);
    }

    private static void UpdateLevelRoll(PlayerDataRollLevelModel _playerDataRollLevelModel, LevelRollModel _levelRollModel)
    {
        // GenerateLevel must run before the fields are copied, because the stored difficulty,
        // objective and loot id are read from the freshly generated model.
        _levelRollModel.GenerateLevel();

        _playerDataRollLevelModel.Count++;
        _playerDataRollLevelModel.Difficulty = (int)_levelRollModel.GameDifficult;
        _playerDataRollLevelModel.GameObjective = (int)_levelRollModel.GameObjective;
        _playerDataRollLevelModel.Loot = _levelRollModel.GameLoot.id;
    }
    #endregion

    private static void ErrorHappened(string error)
    {
        Logger.Log(LogMode.Error, LoggerLogType.Playfab, error);
    }

    /// <summary>
    /// Builds a failure callback that logs the message and, when a callback is given, reports it as
    /// an ERROR model with amount 0. This lets result counters advance on failures too.
    /// </summary>
    private static Callbacks.StringCallback ErrorHappenedOnAdd(Callbacks.ParcelOpenedModelCallback _onAdded)
    {
        return (error) =>
        {
            ErrorHappened(error);
            if (_onAdded != null)
            {
                _onAdded(new ParcelOpenedModel(error, ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR));
            }
        };
    }

    private const string SELECTED_CHARACTERS_KEY = "SelectedCharacters";
    /// <summary>
    /// The PlayerPrefs key under which the battle squad's id list is stored as JSON.
    /// </summary>
    private const string SELECTED_TO_BATTLE_SQADDIES = "//selectedSqauddies";
    /// <summary>
    /// Shared accumulator for ReloadPlayerInventory. It is cleared at the start of each reload and
    /// filled by ShowRewardsFromFailedParcel.
    /// </summary>
    static List<ParcelOpenedModel> inventoryList = new List<ParcelOpenedModel>();
}
