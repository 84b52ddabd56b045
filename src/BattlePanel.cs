/*
 * Drives the in-game HUD: coin counter, objective text, pause, radar mode, effect cards and a
 * loading animation. Init subscribes to the game manager's coin event and must run before Update
 * shows anything, and Close removes that subscription. Button handlers forward to the game mode,
 * the radar system and the screen controller.
 */
using UnityEngine;
using TMPro;

public class BattlePanel : BasePanel
{
    [SerializeField] private TextMeshProUGUI logInfoLabel;
    [SerializeField] private TextMeshProUGUI coinCountText;
    [SerializeField] private GameObject debugButtons;
    [SerializeField] private Transform radarRootHighLevelTransform;
    [SerializeField] private Transform radarRootLowLevelTransform;
    [SerializeField] private Animator loadingAnimator;
    [SerializeField] private EffectsGridView effectsGrid;

    public GameObject SettingsButto;
    public GameObject ObjectileGO;
    /// <summary>
    /// Set by Init; until then Update skips its per-frame objective refresh.
    /// </summary>
    private bool inited;

    public Transform RadarRootLowLevelTransform
    {
        get
        {
            return radarRootLowLevelTransform;
        }
    }

    public Transform RadarRootHighLevelTransform
    {
        get
        {
            return radarRootHighLevelTransform;
        }
    }

    public void Init()
    {
        GameManager.Instance.OnCoinsCountChanged += OnCoinsCountChanged;
        debugButtons.SetActive(false);
        effectsGrid.Init();
        inited = true;
        // Called once so the counter shows the current total before the first change event
        // arrives.
        OnCoinsCountChanged();
    }

    private void Update()
    {
        if (!inited)
            return;
 
        logInfoLabel.text = GameManager.Instance.GameMode.CurrentGameStateObjective;
    }

    #region Buttons
    /// <summary>
    /// Unity calls this when the app pauses or resumes; only a pause opens the pause flow.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
             OnPauseButton();
        }
    }

    /// <summary>
    /// Empty body with no base call, so the close input does nothing on this panel.
    /// </summary>
    public override void CloseByInputButton()
    {
    }

    public void OnGoBackToMap()
    {
        // Without a game manager there is no game to finish, so the error is logged and only the
        // panel closes.
        if(GameManager.Instance == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "no game maneger in scene");
            Close();
            return;
        }

        GameManager.Instance.FinishGame(false);
    }

    public void OnYOLO()
    {
        GameManager.Instance.GameMode.MainSnake.RestoreLastDestroyedActor();
    }

    public void OnAdd()
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
        // be picked.
        GameManager.Instance.GameMode.AddplayerToSnake(PlayerData.Instance.DataModel.Characters.Characters[Random.Range(0, PlayerData.Instance.DataModel.Characters.Characters.Count)].SettingsActorModel, GameManager.Instance.GameMode.MainSnake);
    }

    public void OnAddBomb()
    {
        GameManager.Instance.GameMode.SpawnLootByName(GameManager.Instance.GameMode.MainSnake.HeadActor.Transform.position, "PowerUp_BOMB50");
    }


    public void OnPauseButton()
    {
        // Returns early while already paused, so repeated presses or app pauses do not open a
        // second pause panel.
        if (GameManager.Instance.GameMode.GamePaused)
        {
            return;
        }
        SoundsPlayer.Instance.OnButtonClick();

        GameManager.Instance.GameMode.PauseGame();

        ScreenController.Instance.Show<PausePanel>(false);
    }
    #endregion

    #region Balance
    public AbilityEffectCard StartEffect(AbilityEffectModel modelToSet)
    {
        // Durations within 0.1 seconds of zero produce no card and return null, which callers must
        // handle.
        if (modelToSet.EffectDurationInSeconds >= -0.1 && modelToSet.EffectDurationInSeconds <= 0.1)
        {
            return null;
        }
        GameObject GO = Instantiate<GameObject>(ResourcesManager.GetEffectCart());
        AbilityEffectCard retVal = GO.GetComponent<AbilityEffectCard>();
        retVal.Init(modelToSet);

        return retVal;
    }
    #endregion

    public override void Hide()
    {
        base.Hide();
        RadarSystem.Instance.RemoveAllMarkers();
    }

    public override void Close()
    {
        base.Close();
        // Unsubscribing stops the manager from calling into this panel after it closes.
        GameManager.Instance.OnCoinsCountChanged -= OnCoinsCountChanged;
    }

    private void OnCoinsCountChanged()
    {
        int currentCoins = GameManager.Instance.CoinsCollected;
        // Zero-padded to six digits, so 42 shows as 000042; larger totals print more digits.
        coinCountText.text = currentCoins.ToString("000000");
    }

    public void OnChangeRadarModeButtonClick()
    {
        RadarSystem radarSystem = RadarSystem.Instance;
        if (radarSystem != null)
        {
            // Flips between the two handled modes and leaves any other mode unchanged; nothing
            // happens when there is no radar instance.
            switch (radarSystem.RadarMode)
            {
                case RadarMode.ShowAll:
                    radarSystem.RadarMode = RadarMode.ShowOnlyClosеIn;
                    break;

                case RadarMode.ShowOnlyClosеIn:
                    radarSystem.RadarMode = RadarMode.ShowAll;
                    break;

                default:
                    break;
            }
        }
    }

    public void HideLoading()
    {
        loadingAnimator.SetTrigger("Hide");
    }
}
