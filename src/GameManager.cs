/*
 * Scene-level controller for one battle. Awake publishes the singleton and fresh round stats, and
 * Start builds the pool and launches InitGame. InitGame waits frames, creates the damagable and
 * spawn-zone holders from MainController settings, and lets the ground initialise before pooling
 * prefabs and starting the mode in StartGame. FinishGame restores the menu audio, shuts the mode
 * down and shows EndGameplayPanel with the round summary; closing that panel loads the main scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared only after the main scene finishes loading.
    /// </summary>
    private static GameManager _instance;
    public GameRoundStatistics RoundStats;

    [SerializeField]
    public List<Sprite> increaseHealthAnimation;
    [SerializeField]
    public List<Sprite> decreaseHealthAnimation;

    [SerializeField]
    private SimpleGameMode gameMode;
    [SerializeField]
    private CameraFolower cameraFolower;
    [SerializeField]
    private LevelGround ground;
    [SerializeField]
    private Transform itemsLayer;
    [SerializeField]
    private Transform spawnZones;
    [SerializeField]
    private Transform mapObjects;
    [SerializeField]
    private Transform pullHolder;
    [SerializeField]
    public float CriticalDamageCoef = 2;
    [SerializeField]
    public float CoinsCoefivient = 1;

    private Pool gamePool;
    private List<ParcelModel> collectedParcels = new List<ParcelModel>();
    private int coinsCollected = 0;
    private int gemsCollected = 0;
    public DamagablesHolder DamagablesHolder;
    public SpawnZonesHolder SpawnZonesHolder;

    public static GameManager Instance { get { return _instance; } }

    public SimpleGameMode GameMode { get { return gameMode; } }

    public Pool GamePool { get { return gamePool; } }

    public Transform MapsObjectsHolder { get { return mapObjects; } }

    public event Callbacks.EmptyCallback OnCoinsCountChanged;

    /// <summary>
    /// Setting the value, including to zero, raises OnCoinsCountChanged; GemsCollected behaves the
    /// same way.
    /// </summary>
    public int CoinsCollected
    {
        get
        {
            return coinsCollected;
        }
        private set
        {
            coinsCollected = value;
            if (OnCoinsCountChanged != null)
            {
                OnCoinsCountChanged();
            }
        }
    }

    public event Callbacks.EmptyCallback OnGemsCountChanged;

    public int GemsCollected
    {
        get
        {
            return gemsCollected;
        }
        private set
        {
            gemsCollected = value;
            if (OnGemsCountChanged != null)
            {
                OnGemsCountChanged();
            }
        }
    }

    public Vector4 LevelBounds
    {
        get
        {
            return ground.Bounds;
        }
    }

    public static event Callbacks.EmptyCallback OnGameStarted;
    public static event Callbacks.EmptyCallback OnGameFinished;
    public static event Callbacks.EmptyCallback OnMainMapLevelLoaded;

    void Awake()
    {
        _instance = this;
        collectedParcels.Clear();
        RoundStats = new GameRoundStatistics();
    }

    // Use this for initialization
    void Start()
    {

        gamePool = new Pool();
        GamePool.InitParent(pullHolder);
        StartCoroutine(InitGame());
    }


    /// <summary>
    /// Quits silently without a MainController, while missing mode settings end the game as a loss.
    /// </summary>
    IEnumerator InitGame()
    {
        yield return null;
        if (MainController.Instance == null)
        {
            yield break;
        }

        if (MainController.Instance.gameModeSettings == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "not set game mode settings");
            FinishGame(false);
            yield break;
        }

        yield return null;
        IGameModeSetting setting = MainController.Instance.gameModeSettings;

        DamagablesHolder = new DamagablesHolder(setting);
        SpawnZonesHolder = new SpawnZonesHolder(setting, GameMode, MainController.Instance.distanceToSkipSQR, spawnZones);
        yield return null;

        // Reset through the properties so listeners receive the zero values.
        CoinsCollected = 0;
        GemsCollected = 0;

        // The rest of startup waits for the ground to report back through this callback.
        ground.Init(setting, (points, settings) =>
        {
            InitPools(settings);
            StartCoroutine(StartGame(settings));
        });
    }

    /// <summary>
    /// Pre-warms the pool with each actor's attack and ability, every gameplay loot asset when the
    /// loot chain is present, and fixed named entries. DamagableDestroyedVFX, for one, is fetched
    /// by BaseActor.DestroyThis.
    /// </summary>
    private void InitPools(IGameModeSetting _setting)
    {
        foreach (ActorModel actor in SettingsProvider.Instance.Actors.ListOfActors)
        {
            GamePool.InitAttackById(actor.AttackNameId);
            if (actor.AbilityNameId > 0)
            {
                AbilityModel ability = SettingsProvider.Instance.Abilities.GetAbilityById(actor.AbilityNameId);
                if (ability == null)
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Settings, "no such ability in settings " + actor.AbilityNameId);
                    continue;
                }
                GamePool.InitAbilityById(ability.PrefabId);
            }
        }

        if (_setting.RollModel != null && _setting.RollModel.GameLoot != null && _setting.RollModel.GameLoot.GameplayLootDroptable != null)
        {
            foreach (DropTableModel lootModel in _setting.RollModel.GameLoot.GameplayLootDroptable)
            {
                GamePool.InitCollectableByName(lootModel.AssetName);
            }
        }

        Instance.GamePool.InitBossElementByName(ResourcesManager.GetMissle("UberlinMissile"), "UBER_ATTACK");
        GamePool.InitCollectableByName("FinishPortalActor");
        GamePool.InitCollectableByName("DamagableDestroyedVFX");
        GamePool.InitCollectableByName("LootCollectedVFX");
        GamePool.InitCollectableByName("FreezeVFX");
    }

    /// <summary>
    /// Waits five frames before initialising the mode and the battle UI.
    /// </summary>
    IEnumerator StartGame(IGameModeSetting _setting)
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        GameMode.InitGame(_setting, cameraFolower);

        BattlePanel battlePanel = ScreenController.Instance.GetExistPanel<BattlePanel>();
        if (battlePanel != null)
        {
            battlePanel.Init();
            battlePanel.HideLoading();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "no battle panel");
        }

        SoundsPlayer.Instance.StartBattleMusic();

        // Swaps listeners so only the camera's battle listener is active; FinishGame swaps them
        // back.
        UIRoot.Instance.MainAudioListener.enabled = false;
        cameraFolower.BattleAudioListener.enabled = true;

        InventoryManager.RollResetForLevel(_setting.CurrentLevelSetup.Name);
        MainController.GameStarted();
        if (OnGameStarted != null)
        {
            OnGameStarted();
        }
    }

    public void FinishGame(bool isVictory)
    {
        cameraFolower.BattleAudioListener.enabled = false;
        UIRoot.Instance.MainAudioListener.enabled = true;

        GameFlowManager.EndGame();
        SoundsPlayer.Instance.StartEnviromentMusic();
        GameMode.ClearEventProcessors();
        GameMode.SetEnabled(false);
        EndGameModel endGameModel = new EndGameModel
        {
            parcels = collectedParcels,
            coinsCount = coinsCollected,
            gemsCount = gemsCollected,
            endGameState = isVictory ? EndGameState.Win : EndGameState.Loss,
            usedCharacters = GameMode.GetUsedCharacters(),
            deadCharacters = GameMode.GetDeadCharacters(),
            colectedLootInfo = GameMode.ColectedLootInfo
        };
        GameMode.GameObject.SetActive(false);
        ScreenController.Instance.Show<EndGameplayPanel>(true).Initialize(endGameModel, GameMode.Settings.RollModel, OnCloseEndScreen);

        // The round statistics event is sent only when the settings carry game loot.
        if (MainController.Instance.gameModeSettings.RollModel.GameLoot != null)
        {
            EventsSystem.ProccessEvent(new RoundPlayedStatisticEvent
            {
                actorsDeadInSnake = GameMode.MainSnake.DestroyedActorsCount,
                difficulty = MainController.Instance.gameModeSettings.RollModel.GameDifficult,
                eventType = SystemEventType.Global,
                lootModelId = MainController.Instance.gameModeSettings.RollModel.GameLoot.id,
                objective = MainController.Instance.gameModeSettings.RollModel.GameObjective,
                isVistory = isVictory
            });
        }

        InventoryManager.CleenUpBattleActorList();

        if (OnGameFinished != null)
        {
            OnGameFinished();
        }
    }

    private void OnCloseEndScreen()
    {
        StartCoroutine(StartLoadingMap());
    }

    public void CompliteGame()
    {
        SoundsPlayer.Instance.StartBattleMusic();
        GameMode.SpawnEndPortal();
        GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_EXIT_THROUGH_PORTAL);
    }

    public void ParcelCollected(string _parcelName)
    {
        collectedParcels.Add(new ParcelModel { ContainerName = _parcelName });
    }

    /// <summary>
    /// Activation is held back, and Unity's load progress stops at 0.9 until it is allowed. The
    /// completion handler is attached before activation is enabled.
    /// </summary>
    private IEnumerator StartLoadingMap()
    {
        AsyncOperation loader = SceneLoader.LoadSceneAsync("Main", UnityEngine.SceneManagement.LoadSceneMode.Single);
        loader.allowSceneActivation = false;

        while (loader.progress < 0.9f)
        {
            yield return null;
        }
        loader.completed += (operation) =>
        {
            ScreenController.Instance.Show<CityMapPanel>(true);

            _instance = null;

            if (OnMainMapLevelLoaded != null)
            {
                OnMainMapLevelLoaded();
            }
        };
        loader.allowSceneActivation = true;
    }

    /// <summary>
    /// Additive: a coefficient of 1 raised by 0.5 becomes 1.5.
    /// </summary>
    public void UpdateCoinsCoeficient(float coef)
    {
        CoinsCoefivient += coef;
    }

    /// <summary>
    /// Rounds up after scaling: 3 coins at 1.5 give 4.5, which becomes 5. The scaled amount is
    /// returned, while the log shows the unscaled one.
    /// </summary>
    public int AddCoins(int newCointsToAdd)
    {
        int totalCoins = Mathf.CeilToInt(newCointsToAdd * CoinsCoefivient);
        CoinsCollected += totalCoins;
        Logger.Log(LogMode.Normal, LoggerLogType.LootCollected, "Add coins +" + newCointsToAdd);
        return totalCoins;
    }
}
