/*
 * Shows one character slot on an arena platform. The slot is in one of four states taken from its
 * models: Hiden with no actor, Locked when the id is not owned, Dead when IsDead reports true,
 * otherwise Normal. Init, Hide and SetSelected reload state and force a redraw. Update re-derives
 * the state each frame, so a change such as a resurrection redraws the slot and raises
 * CharacterStateChanged without an outside call. Setup must run before Init, because the redraw
 * uses the stored ArenaSelectedPlatform and the click callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class ArenaCharacterView : MonoBehaviour
{
    /// <summary>
    /// Hiden is the first member, so currentState holds Hiden until the first Init.
    /// </summary>
    public enum ArenaCharacterViewState
    {
        Hiden,
        Locked,
        Normal,
        Dead
    }

    [SerializeField] private RectTransform  popupRectTransform;
    [SerializeField] private MaterilaKeySetter uiMaterilaKeySetter;
    [SerializeField] private Image lockIconImage;
    [SerializeField] private GameObject deathTime;
    [SerializeField] private TextMeshProUGUI deathTimeText;

    private ArenaSelectedPlatform arenaSelectedPlatform;

    [SerializeField] private Image rarityImage;

    private ActorModel currentActorModel;
    private CharacterModel currentCharacterModel;
    private ArenaCharacterViewState currentState;

    /// <summary>
    /// Selection is kept apart from the state and is read only when the icon is redrawn, so
    /// changing it alone shows nothing until InvalidateState runs.
    /// </summary>
    private bool selected;

    private Callbacks.InventoryCharacterCardItemCallback onSelectCharacter;

    #region Properties
    public RectTransform PopupRectTransform
    {
        get { return popupRectTransform; }
    }

    public CharacterModel CurrentCharacterModel
    {
        get { return currentCharacterModel; }
    }
    #endregion
    const string SHADOW_RARITY_PREFIX = "shadow";

    public event System.Action<ArenaCharacterViewState> CharacterStateChanged;
    public void Init( string _characterId )
    {
        // Activated before the state is worked out, since the Hiden branch of UpdateUI is the only
        // path that turns the object off and Hide leaves it inactive.
        gameObject.SetActive( true );

        selected = false;

        // An owned character supplies both models; an id the player does not own gets the settings
        // actor at level 0 and a null character model, which InvalidateState turns into Locked.
        if ( InventoryManager.HasCharacterById( _characterId ) )
        {
            currentCharacterModel = InventoryManager.GetCharacterById( _characterId );

            currentActorModel = currentCharacterModel.SettingsActorModel;
        }
        else
        {
            currentCharacterModel = null;
            currentActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel( _characterId, 0 );
        }

        // Forced because the state may stay equal, for example Normal to Normal when the slot is
        // reused for another character, while textures and rarity still have to be redrawn.
        InvalidateState( true );
    }

    public void Hide()
    {
        currentCharacterModel = null;
        currentActorModel = null;

        // With no actor the state becomes Hiden and UpdateUI deactivates the object, which also
        // stops Update from running.
        InvalidateState( true );
    }

    public void SetSelected( bool _newSelectedState )
    {
        selected = _newSelectedState;

        // Selection is not part of the state, so only the forced redraw makes the platform show or
        // hide its highlight.
        InvalidateState( true );
    }

    /// <summary>
    /// Checks run in order: a missing actor wins over everything, and IsDead is only asked once a
    /// character model exists.
    /// </summary>
    private void InvalidateState( bool _force = false )
    {
        if ( currentActorModel == null )
        {
            SetCurrentState( ArenaCharacterViewState.Hiden, _force );
        }
        else if ( currentCharacterModel == null )
        {
            SetCurrentState( ArenaCharacterViewState.Locked, _force );
        }
        else if ( currentCharacterModel.IsDead() )
        {
            SetCurrentState( ArenaCharacterViewState.Dead, _force );
        }
        else
        {
            SetCurrentState( ArenaCharacterViewState.Normal, _force );
        }
    }

    private void SetCurrentState( ArenaCharacterViewState _newCurrentState, bool _force = false )
    {
        // Without _force an equal state skips both the redraw and the event; Update relies on this
        // to do nothing on most frames.
        if ( currentState != _newCurrentState || _force )
        {
            currentState = _newCurrentState;

            UpdateUI();

            if ( CharacterStateChanged != null )
            {
                CharacterStateChanged( _newCurrentState );
            }
        }
    }

    private void UpdateUI()
    {
        // Hiden skips the icon, body and timer updates, which read the actor model that is null in
        // that state.
        if ( currentState != ArenaCharacterViewState.Hiden )
        {
            UpdateIconUI();
            UpdateCharacterUI();
            UpdateDeathTimer();
        }
        else
        {
            gameObject.SetActive( false );
        }
    }

    private void UpdateCharacterUI()
    {
        switch ( currentState )
        {
            case ArenaCharacterViewState.Locked:
                // Locked characters are drawn from the actor's body and head atlases with the
                // disabled palette-swap atlases, while the other states let the setter take the
                // whole actor model.
                uiMaterilaKeySetter.SetNewTextures( currentActorModel.AnimationAtlasBody.texture, currentActorModel.AnimationAtlasHead.texture, currentActorModel.AtlasDisabledBodyPaletSwap.texture, currentActorModel.AtlasDisabledHeadPaletSwap.texture );
                lockIconImage.enabled = true;
                break;

            case ArenaCharacterViewState.Normal:
            case ArenaCharacterViewState.Dead:
            default:
                uiMaterilaKeySetter.SetNewTextures( currentActorModel );
                lockIconImage.enabled = false;
                break;
        }

    }

    private void UpdateIconUI()
    {
        switch ( currentState )
        {
            case ArenaCharacterViewState.Locked:
                // A locked slot hides the platform highlight even when selected is true, and shows
                // no rarity frame.
                arenaSelectedPlatform.HideSelection();
                rarityImage.enabled = false;
                lockIconImage.enabled = true;
                break;

            case ArenaCharacterViewState.Normal:
            case ArenaCharacterViewState.Dead:
            default:
                rarityImage.enabled = true;
                lockIconImage.enabled = false;

                if ( selected )
                {
                    // Rarity is set before the highlight is shown so its sprite matches this
                    // character; the platform picks a horizontal or vertical sprite for it.
                    arenaSelectedPlatform.SetupRarity( currentActorModel.Rarity );
                    arenaSelectedPlatform.ShowSelection();
                }
                else
                {
                    arenaSelectedPlatform.HideSelection();
                }

                // Normal and Dead both show the shadow-prefixed rarity sprite for the actor's
                // rarity.
                rarityImage.sprite = ResourcesManager.GetRaritySprite( SHADOW_RARITY_PREFIX, currentActorModel.Rarity );
                break;
        }
    }

    private void UpdateDeathTimer()
    {
        switch ( currentState )
        {
            case ArenaCharacterViewState.Dead:
                deathTime.SetActive( true );
                // The text is the remaining SecondsToResurect formatted by TimeUtil; Update keeps
                // rewriting it while the state stays Dead.
                deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds( currentCharacterModel.SecondsToResurect() );
                break;

            default:
                deathTime.SetActive( false );
                break;
        }
    }

    private void Update()
    {
        // Unforced, so the UI and event run only when the derived state changes, e.g. Dead to
        // Normal once the character is no longer dead, which then hides the timer.
        InvalidateState( false );

        if ( currentState == ArenaCharacterViewState.Dead )
        {
            deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds( currentCharacterModel.SecondsToResurect() );
        }
    }

    public void Setup( ArenaSelectedPlatform _arenaSelectedPlatform, Callbacks.InventoryCharacterCardItemCallback _onSelectCharacter )
    {
        arenaSelectedPlatform = _arenaSelectedPlatform;
        // The highlight starts hidden until a selected, unlocked slot is drawn.
        arenaSelectedPlatform.HideSelection();
        onSelectCharacter = _onSelectCharacter;
    }

    public void OnCharacterClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Locked and Hiden slots ignore the click apart from the button sound.
        if ( currentState == ArenaCharacterViewState.Dead || currentState == ArenaCharacterViewState.Normal )
        {
            if ( onSelectCharacter != null && currentCharacterModel != null )
            {
                onSelectCharacter( currentCharacterModel );
            }
        }
    }
}
