/*
 * Works as a reusable inventory cell for one owned character. It switches between a normal layout,
 * with sell and upgrade buttons, and a dead layout with a resurrection countdown. The list calls
 * InitElement once to supply the four action callbacks, then InvalidateModel on each reuse, which
 * forces a full redraw. Update checks the model's death state every frame, redraws only when it
 * changes, and refreshes the countdown text while the character is dead. The button handlers pass
 * the current model to the callbacks. Resurrection first opens a ticket selection panel and
 * redraws after a choice is made.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class InventoryCharacterCardItem : MonoBehaviour, IScrollRectElementModel<CharacterModel>
{
    public enum InventoryCharacterCardItemState
    {
        Normal,
        Dead,
    }

    /// <summary>
    /// Hide moves the cell 30 of its own widths and heights toward negative x and y, so a 300x120
    /// cell ends up at (-9000, -3600).
    /// </summary>
    private const float				HideOffset = 30f;

    [SerializeField]
    private TextMeshProUGUI         characterNameText = null;
    [SerializeField]
    private TextMeshProUGUI         deathTimeText = null;
    [SerializeField]
    private Image					characterRarityImage = null;
    [SerializeField]
    private MaterilaKeySetter		actorView;

    [SerializeField]
    private LevelItem				levelItem = null;

    [SerializeField]
    private Button                  sellButton = null;
    [SerializeField]
    private Button                  upgradeButton = null;
    [SerializeField]
    private RectTransform           resurectButtonRectTransform = null;

    [SerializeField]
    private GameObject				normarItemState = null;
    [SerializeField]
    private GameObject				deadItemState = null;

    private RectTransform                           cachedRectTransform;
    private Vector3                 cachedPosition = new Vector3(0, 0, 0);
    private Callbacks.InventoryCharacterCardItemCallback		onGetInfoCallBack;
    private Callbacks.InventoryCharacterCardItemCallback        onSellCallBack;
    private Callbacks.InventoryCharacterCardItemCallback        onUpgradeCallBack;
    private Callbacks.InventoryCharacterTicketCallback          onUseDeathTicketCallBack;

    private CharacterModel          characterModel;

    /// <summary>
    /// Starts as Normal. Because SetCurrentState skips unchanged states, InvalidateModel forces the
    /// redraw so that a reused cell still shows its new model.
    /// </summary>
    private InventoryCharacterCardItemState    currentState = InventoryCharacterCardItemState.Normal;

    private void Awake()
    {
        cachedRectTransform = GetComponent<RectTransform>();
    }

    #region Public methods

    public void Hide()
    {
        cachedPosition.x = -Width * HideOffset;
        cachedPosition.y = -Height * HideOffset;

        cachedRectTransform.localPosition = cachedPosition;
    }

    public void InvalidateModel(CharacterModel _newModel, float _newXPosition, float _newYPosition)
    {
        characterModel = _newModel;
        cachedPosition.x = _newXPosition;
        cachedPosition.y = _newYPosition;

        cachedRectTransform.localPosition = cachedPosition;
        cachedRectTransform.localScale = Vector3.one;
        gameObject.SetActive(true);

        // Forced, so UpdateUI runs even when the new character is in the same state as the one
        // this cell showed before.
        InvalidateState(true);
    }
    #endregion

	#region States

    /// <summary>
    /// Maps the model's death check to a state. Without force, UpdateUI runs only when the state
    /// actually changes.
    /// </summary>
    private void InvalidateState(bool _force = false)
    {
		if (characterModel.IsDead())
		{
			SetCurrentState(InventoryCharacterCardItemState.Dead, _force);
		}
		else
		{
			SetCurrentState(InventoryCharacterCardItemState.Normal, _force);
		}
    }

    private void SetCurrentState(InventoryCharacterCardItemState _newCurrentState, bool _force = false)
    {
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();
        }
    }
    #endregion

    private void UpdateUI()
    {
        // Nothing is drawn until a model has been assigned.
        if (characterModel == null)
            return;

        string characterCountText = string.Empty;

        UpdateRarity();

        // Counts the copies beyond the first, so a Count of 3 appends " (+2)" to the name.
        if (characterModel.Count > 1)
        {
            characterCountText = string.Format(" (+{0})", characterModel.Count - 1);
        }

        // Setting texture according Character StaticData.
        actorView.SetNewTextures(characterModel.SettingsActorModel);

        characterNameText.text = characterModel.SettingsActorModel.GetName() + characterCountText;
        levelItem.Level = characterModel.Level;

        switch (currentState)
        {
            case InventoryCharacterCardItemState.Normal:
                {
                    ActivateNormalModelState();
                    
                    // The sell button shows only when the model allows selling, and the upgrade
                    // button only below max level.
                    sellButton.gameObject.SetActive(characterModel.CanSellCharacter());
                    upgradeButton.gameObject.SetActive(!characterModel.MaxLevelReached());
                    break;
                }
            case InventoryCharacterCardItemState.Dead:
                {
                    ActivateDeathModelState();

                    // Shows the seconds left until resurrection, formatted by TimeUtil; Update
                    // keeps this text current every frame.
                    deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterModel.SecondsToResurect());
                    break;
                }
        }
    }

    private void Update()
    {
        if (characterModel == null)
            return;
        
        // Runs without force, so a death or resurrection that happens while the cell is visible
        // causes a single redraw.
        InvalidateState();

        if (currentState == InventoryCharacterCardItemState.Dead)
        {
            deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterModel.SecondsToResurect());
        }
    }

    private void ActivateNormalModelState()
    {
        normarItemState.SetActive(true);
        deadItemState.SetActive(false);
    }

    private void ActivateDeathModelState()
    {
        normarItemState.SetActive(false);
        deadItemState.SetActive(true);
    }

    #region Visuals

    private void UpdateRarity()
    {
        Color rarityColor = Color.white;
        Color characterTextColor = Color.black;        
        // Each listed rarity sets a frame colour, and any other rarity keeps white. The name text
        // is black in every case.
        switch (characterModel.SettingsActorModel.Rarity)
        {
            case ActorRarity.Basic:
                rarityColor = Color.white;
			    characterTextColor = Color.black;
				break;
            case ActorRarity.LowKey:
                rarityColor = Color.cyan;
				characterTextColor = Color.black;
				break;
            case ActorRarity.Boujee:
				// Orange tint from full red, half green and quarter blue.
				rarityColor = new Color(1f, 0.5f, 0.25f);
				characterTextColor = Color.black;
				break;
            case ActorRarity.GOAT:
				rarityColor = Color.magenta;
				characterTextColor = Color.black;
				break;
        }
        characterRarityImage.color = rarityColor;
        characterNameText.color = characterTextColor;
    }
    #endregion

    #region Interface implementation

    public float Height { get { return cachedRectTransform.rect.height; } }
    public float Width { get { return cachedRectTransform.rect.width; } }
    public GameObject GameObject { get { return gameObject; } }
    public CharacterModel GetModel { get { return characterModel; } }

    /// <summary>
    /// Stores the callbacks the buttons use. Before this runs, the info, sell, upgrade and ticket
    /// handlers do nothing, because each checks for null.
    /// </summary>
    public void InitElement(Callbacks.InventoryCharacterCardItemCallback _onGetInfoCallBack, Callbacks.InventoryCharacterCardItemCallback _onSellCallBack, Callbacks.InventoryCharacterCardItemCallback _onUpgradeCallBack, Callbacks.InventoryCharacterTicketCallback _onUseDeathTicketCallBack)
	{
        onGetInfoCallBack = _onGetInfoCallBack;
        onSellCallBack = _onSellCallBack;
        onUpgradeCallBack = _onUpgradeCallBack;
        onUseDeathTicketCallBack = _onUseDeathTicketCallBack;
	}
    #endregion

    #region UI call backs

    public void OnClickGetInfoButton()
    {
        if (onGetInfoCallBack != null)
        {
            onGetInfoCallBack(characterModel);
        }
    }

    public void OnUpgradeButtonClick()
	{
        if (onUpgradeCallBack != null)
        {
            onUpgradeCallBack(characterModel);
        }
	}

    public void OnSellButtonClick()
    {
        if(onSellCallBack != null)
        {
            onSellCallBack(characterModel);
        }
    }

    public void OnResurectButtonClick()
	{
        SoundsPlayer.Instance.OnButtonClick();

        // Opens the ticket selection panel anchored at the resurrect button. The bool overload
        // below is passed as the handler that runs after a choice.
        ScreenController.Instance.Show<SelectDeathTicketPanel>(false).Init(characterModel, resurectButtonRectTransform, OnResurectButtonClick);
    }

    /// <summary>
    /// Passes the panel's videoReduce flag on with the model, then redraws so the new death state
    /// shows at once.
    /// </summary>
    private void OnResurectButtonClick(bool videoReduce)
    {
        if (onUseDeathTicketCallBack != null)
        {
            onUseDeathTicketCallBack(characterModel, videoReduce);
        }

        UpdateUI();
    }
    #endregion
}
