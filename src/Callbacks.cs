/*
 * Declares nested delegate types that other code uses as callback signatures for PlayFab client
 * results, PlayFab errors, and in-game events such as deaths, damage, orientation changes and game
 * setup. The class holds no state and no methods. Each delegate only fixes the parameter list a
 * handler must accept, so changing a signature here breaks every method or lambda bound to it.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

public class Callbacks
{
    public delegate void AccountInfoCallback(GetAccountInfoResult _responese);
    public delegate void ActorModelCallback(ActorModel _model);
    public delegate void BaseFieldComponentCallback(BaseMeshFieldComponent _responce);
    public delegate void BoolCallback(bool _responce);
    /// <summary>
    /// Cash arrives together with the PlayerTicketsKeeper, so one handler receives both values in a
    /// single call.
    /// </summary>
    public delegate void CashCallback(Cash _cashResponse, PlayerTicketsKeeper ticketsKeeper);
    public delegate void CharacterCardModelCallback(CharacterCardItemModel _model);
    public delegate void GetLeaderboardResultCallback(GetLeaderboardResult _response);
    public delegate void GetLeaderboardAroundPlayerResultCallback(GetLeaderboardAroundPlayerResult _response);
    public delegate void GetStoreItemsResultCallback(GetStoreItemsResult _responce);
    public delegate void GetUserInventoryResultCallback(GetUserInventoryResult _inventory);
    public delegate void UnlockContainerItemResultCallback(UnlockContainerItemResult _grantedContainer);
    public delegate void GetUserDataCallback(System.Collections.Generic.Dictionary<string, UserDataRecord> _responce);
    public delegate void IAccounManagerCallback(IAccounManager _response);
    /// <summary>
    /// Unlike IAccounManagerCallback, this one also hands over the PlayFabError.
    /// </summary>
    public delegate void IAccounManagerErrorCallback(IAccounManager _response, PlayFab.PlayFabError _error);
    public delegate void IntCallback(int _responce);
    public delegate void InventoryCharacterCardItemCallback(CharacterModel _response);
    /// <summary>
    /// Carries the CharacterModel plus the same videoReduce flag that ReduceCallback passes alone.
    /// </summary>
    public delegate void InventoryCharacterTicketCallback(CharacterModel _character, bool videoReduce);
    public delegate void ItemInstanceCallback(ItemInstance _itemInstance);
    public delegate void LinkFacebookAccountResultCallback(LinkFacebookAccountResult _linkResponse);
    public delegate void LoginResultCallbackCallback(LoginResult _loginResult);
    public delegate void PlayFabErrorCallback(PlayFab.PlayFabError _error);
    public delegate void ReduceCallback(bool videoReduce);
    public delegate void EmptyCallback();
    /// <summary>
    /// A handler of this type receives an EmptyCallback as its argument and can invoke that
    /// parameterless delegate itself.
    /// </summary>
    public delegate void ActionEmptyCallback(EmptyCallback callback);
    /// <summary>
    /// The three death delegates pair the DeadReason with the actor, snake or field component.
    /// DeadCallback further down passes the reason alone.
    /// </summary>
    public delegate void ActorDeadCallback(BaseActor actor, DeadReason reason);
    public delegate void SnakeDeadCallback(BaseSnake snake, DeadReason reason);
    public delegate void BaseFieldComponentDeadCallback(BaseFieldComponent _responce, DeadReason reason);
    public delegate void ParcelModelCallback(ParcelModel _responce);
    public delegate void ParcelOpenedModelCallback(ParcelOpenedModel _responce);
    public delegate void SelectedSlotIndex(int _response);
    public delegate void SetPlayerNameUpdateUserTitleDisplayNameResult(UpdateUserTitleDisplayNameResult _responce);
    public delegate void SettingsCallback(Dictionary<string, string> _settings);
    public delegate void ShopItemModelCallback(ShopItemModel _response);
    public delegate void SquadBonusMatchModelCallback(SquadBonusMatchModel _responce);
    public delegate void StringCallback(string _responce);
    public delegate void UpdatePlayerStatisticsCallback(UpdatePlayerStatisticsResult _responce);
    public delegate void UseRedeemCodeResponceCallback(UseRedeemCodeResponce _responce);
    public delegate void WriteEventResponseCallback(WriteEventResponse _responce);
    public delegate void UserVirtualCurrencyResultCallback(ModifyUserVirtualCurrencyResult _response);
    public delegate void DeadCallback(DeadReason reason);
    /// <summary>
    /// Handlers get _newPecentage, the critical flag, _actualDeltaValue and the attacking
    /// BaseActor, in that order.
    /// </summary>
    public delegate void DamageReceivedCallback(float _newPecentage, bool critical, float _actualDeltaValue, BaseActor _attacker);
    public delegate void DamagableComponentCallback(DamagableComponent _damagable);
    /// <summary>
    /// This is a list of pairs rather than a dictionary, so one DamagableComponent may appear with
    /// several AttackType values.
    /// </summary>
    public delegate void DamagablesCallback(List<KeyValuePair<DamagableComponent, AttackType>> _damagables);
    public delegate void GetTitleDataResultCallbackCallback(GetTitleDataResult _titleData);
    public delegate void DeviceOrientationCallback(Orientation _neweOrientation);
    public delegate void FloatCallback(float _responce);
    /// <summary>
    /// The points come as a jagged array, so each inner Vector2 array may have its own length.
    /// </summary>
    public delegate void GameInitedCallbackCallback(Vector2[][] _points, IGameModeSetting _setitng);
    public delegate void EffectModelCallback(EffectModel _response);
    public delegate void GetTimeResultCallback(GetTimeResult _responce);
}
