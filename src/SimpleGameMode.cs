/*
 * Runs one round of play. InitGame checks the setting type, builds the player snake from the
 * configured actor models, spawns AI squads, installs the level objective processor and then
 * raises the start event. While the objective is open, each AI squad spawned through AddSnakes
 * that dies is replaced by a new one, and once the objective completes either a boss is spawned or
 * the game is completed. Update drives effects, movement callbacks, round time, a once-per-second
 * map event and the loot magnet timer, and it does nothing while paused.
 */
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;


public class SimpleGameMode : MonoBehaviour
{
    [SerializeField] protected Transform actorsHolder;

    /// <summary>
    /// Set only by InitGame, and the spawning, objective and snake-setup methods read it without a
    /// null check.
    /// </summary>
    private SimpleGameModeSetting setting;
    private ColectedLootInfo colectedLootInfo;
    private EffectController effectController = new EffectController();
    public Callbacks.EmptyCallback TaskCompliteCallback = null;

    public System.Action<float> UpdateCall;
    public System.Action Destoy;

    /// <summary>
    /// The active objective processor, which is null before setup and after the objective
    /// completes.
    /// </summary>
    private BaseEventProcessor processor = null;

    /// <summary>
    /// Once this is true, dead AI squads are no longer replaced.
    /// </summary>
    private bool taskDone = false;
    /// <summary>
    /// Seconds accumulated toward the next once-per-second event.
    /// </summary>
    private float time = 0;
    private int aiSnakeId = 0;
    /// <summary>
    /// AI actors are instantiated at this point, and the real spawn position is passed separately
    /// to the snake's Init.
    /// </summary>
    readonly Vector3 INITIAL_POSITION = Vector3.one * 10000f;
    protected readonly Quaternion INITIAL_ROTATION = Quaternion.identity;

    /// <summary>
    /// One event instance is reused for every per-second dispatch.
    /// </summary>
    private BaseEvent secondEvent = new MapSecondPassedEvent();

    private string _currentGameStateObjective = string.Empty;

    public Transform ActorsHolder
    {
        get
        {
            return actorsHolder;
        }
    }

    public IGameModeSetting Settings {
        get {
            return setting;
        }
    }

    public EffectController EffectController
    {
        get
        {
            return effectController;
        }
    }

    /// <summary>
    /// Created on first read if it is still null, and InitGame replaces it with a fresh instance so
    /// each round starts with no tickets.
    /// </summary>
    public ColectedLootInfo ColectedLootInfo
    {
        get
        {
            if (colectedLootInfo == null)
            {
                colectedLootInfo = new ColectedLootInfo();
            }
            return colectedLootInfo;
        }
    }

    /// <summary>
    /// Set to -1 by InitGame and counted down by Update while it is above zero.
    /// </summary>
    public float LootMagnetTimeLeft { get; set; }
    
    public Snake MainSnake { get; internal set; }
    /// <summary>
    /// Requires MainSnake, which SetupMainSnake sets.
    /// </summary>
    public BaseActor MainSnakeHead
    {
        get
        {
            return MainSnake.GetFirst().Value;
        }
    }

    public virtual void InitGame(IGameModeSetting _setting, CameraFolower _camerafolower)
    {
        LootMagnetTimeLeft = -1;
        // The check compares exact types, so a subclass of SimpleGameModeSetting is rejected too;
        // on rejection nothing else is initialised and the start event is not raised.
        if (_setting.GetType() != typeof(SimpleGameModeSetting))
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "incorrect setting for gameplay");
            return;
        }

        colectedLootInfo = new ColectedLootInfo();
        setting = (SimpleGameModeSetting)_setting;

        // Order matters here. The main snake must exist before enemies, because AddSnakes returns
        // early when it is dead and enemy spawn positions are checked against its head. The start
        // event is raised last, after the objective is installed.
        SetupMainSnake(_camerafolower);
        SetupMainEnemies(setting.LevelAICount);
        SetupLevelObjective();
        GameFlowManager.StartGame();

    }

    public string CurrentGameStateObjective
    {
        get
        {
            // A non-empty explicit value wins, and assigning null or empty falls back to the
            // processor's full description, or to empty when there is no processor.
            if (string.IsNullOrEmpty(_currentGameStateObjective))
            {
                return processor == null ? string.Empty : processor.FullDescription;
            }
            return _currentGameStateObjective;
        }
        set
        {
            _currentGameStateObjective = value;
        }
    }

    public bool GamePaused { get; internal set; }
    public GameObject GameObject { get { return gameObject; } }



    /// <summary>
    /// Setting Unity's enabled flag to false stops Update from being called, so the whole per-frame
    /// tick stops.
    /// </summary>
    public void SetEnabled(bool valueToSet)
    {
        enabled = valueToSet;
    }

    public void ClearEventProcessors()
    {
        EventsSystem.RemoveProccessor(processor);
    }


    private void SetupMainSnake(CameraFolower _camerafolower)
    {
        MainSnake = new Snake(this, true);

        GameObject mainActor = Instantiate(ResourcesManager.GetActor(), actorsHolder);
        BaseActor actor   = mainActor.GetComponent<BaseActor>();
        Vector2 spawnPoint = GameManager.Instance.SpawnZonesHolder.GetPlayerSpawnPosition();

	// Only the first model becomes the head, and it is copied with CopyInitial before the squad
	// bonus is applied to the copy.
	ActorModel actorModel = setting.ActorModelsToInit[0].CopyInitial();

	if (setting.SquadBonusMatchModel != null)
	{
		setting.SquadBonusMatchModel.ApplyBonusToActor(actorModel);

		var lootUpdate = setting.SquadBonusMatchModel.LootUpdateBonusModel;
		if (lootUpdate != null)
		{
			// Raises the chance of every level-end drop whose value contains the bonus drop key.
			// For example, with a match coefficient of 0.25, a chance of 0.4 becomes 0.4 × 1.25 =
			// 0.5. The table is reached through GameManager's current game mode, not through this
			// instance's setting.
			foreach (var drop in GameManager.Instance.GameMode.Settings.RollModel.GameLoot.LevelEndDroptable)
			{
				if (drop.Value.Contains(lootUpdate.DropLootKeyUpdate))
				{
					drop.Chance *= 1.0f + lootUpdate.GetMatchCoeficient(setting.SquadBonusMatchModel.Rarity);
				}
			}
		}
	}

	actor.SetModel(actorModel);

        MainSnake.InitFirst(actor, _camerafolower, spawnPoint);
        MainSnake.Dead += OnMainSnakeDead;

        // Models from index 1 on are appended behind the head through AddplayerToSnake, which
        // applies the squad bonus itself when the owner is the main snake.
        for (int i = 1; i < setting.ActorModelsToInit.Count; i++)
        {
            AddplayerToSnake(setting.ActorModelsToInit[i].CopyInitial(), MainSnake);
        }
    }

    private void SetupMainEnemies(int _count)
    {
        AddSnakes(_count);
    }


    private void SetupLevelObjective()
    {
        processor = setting.levelRollModel.GetProcessor();
        // With no processor, the objective counts as complete at once, which can spawn the boss or
        // complete the game while InitGame is still running.
        if (processor == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no task for this type of game");
            TaskComplited();
        }
        else
        {
            processor.SetComplitedEvent(TaskComplited);
        }
        
        EventsSystem.AddProccessor(processor);
    }

    private void TaskComplited()
    {
        ClearEventProcessors();
        // From here on, AISnakeDead stops spawning replacements.
        taskDone = true;
        processor = null;

        // A boss objective continues the round with the boss, and any other objective ends the
        // game here.
        if (setting.levelRollModel.GameObjective == GameObjective.Boss)
        {
            SoundsPlayer.Instance.StartBattleBossMusic();
            AddBoss(setting.LevelSetup.FirstBossName);
        }
        else
        {
            GameManager.Instance.CompliteGame();
        }
    }


    /// <summary>
    /// Resolves the squad by id, instantiates one actor per model in it and hands the actors to
    /// AddAISnake. It returns null when the squad id is unknown.
    /// </summary>
    public T AddSnake<T>(int _squadId, Vector2 _initialPosition, Callbacks.SnakeDeadCallback _onSnakeDead) where T : AISnake, new()
    {
        List<BaseActor> snakeActors = new List<BaseActor>();

	SquadSetup squadSetup = SettingsProvider.Instance.Squads.GetSquadById(_squadId);

	if (squadSetup == null)
	{
		Logger.Log(LogMode.Error, LoggerLogType.Settings, "no such squad with id = ", _squadId);
		return null;
	}

        List<ActorModel> teamActorsModel = squadSetup.ActorModels;

        // Incremented once per squad, so every actor of one squad gets the same numeric suffix on
        // its name; for example, the third squad's actors all end in "3".
        aiSnakeId++;
        foreach (var actorModel in teamActorsModel)
        {
            GameObject actor = Instantiate(ResourcesManager.GetActor(), INITIAL_POSITION, INITIAL_ROTATION, ActorsHolder);
            actor.name += aiSnakeId.ToString();
            BaseActor baseActor = actor.GetComponent<BaseActor>();

            // Swaps the group ids: Enemies becomes Enemy, and any other value becomes Enemies.
            actorModel.groupAttackId = actorModel.groupAttackId == AttackGroupId.Enemies ? AttackGroupId.Enemy : AttackGroupId.Enemies;
            actorModel.groupDamageId = actorModel.groupDamageId == AttackGroupId.Enemies ? AttackGroupId.Enemy : AttackGroupId.Enemies;

            // Prepares the actor's attack in the game pool by its id before the model is assigned.
            GameManager.Instance.GamePool.InitAttackById(actorModel.AttackNameId);
            
            baseActor.SetModel(actorModel);
            snakeActors.Add(baseActor);
        }
        return AddAISnake<T>(snakeActors, _initialPosition, _onSnakeDead);
    }

    public T AddAISnake<T>(List<BaseActor> _actorsForSnake, Vector2 _initialPosition, Callbacks.SnakeDeadCallback _onSnakeDead) where T : AISnake, new()
    {
        T snake = new T();
        // Passes the setting's AI speed and the main snake to Init, so setting and MainSnake must
        // already be set.
        snake.Init(this, _actorsForSnake, _initialPosition, setting.AISpeed, MainSnake, _onSnakeDead);
        return snake;
    }

    private void AddSnakes(int _count)
    {
        // No AI squads are spawned once the player snake is dead.
        if (MainSnake.IsDead)
        {
            return;
        }

        for (int i = 0; i < _count; i++)
        {
            // Random.Range(0,100) with ints returns 0 to 99, so a SentryPersentage of 30 passes
            // for 30 of 100 values, which is 30%. A value of 0 never spawns a sentry and 100
            // always does. Both kinds take the enemy spawn position.
            if(setting.SentryPersentage > Random.Range(0,100))
            {
                AddSnake<SentrySnake>(SettingsProvider.Instance.Squads.RandomAISquadId(setting),
                GameManager.Instance.SpawnZonesHolder.GetEnemySpawnPosition(),
                AISnakeDead);
            }
            else
            {
                AddSnake<AISnake>(SettingsProvider.Instance.Squads.RandomAISquadId(setting),
                GameManager.Instance.SpawnZonesHolder.GetEnemySpawnPosition(),
                AISnakeDead);
            }
        }
    }
    /// <summary>
    /// Same as AddSnakes, but it always spawns type T and skips the sentry roll.
    /// </summary>
    private void AddSnakes<T>(int _count) where T : AISnake, new()
    {
        if (MainSnake.IsDead)
        {
            return;
        }

        for (int i = 0; i < _count; i++)
        {
                AddSnake<T>(SettingsProvider.Instance.Squads.RandomAISquadId(setting),
                GameManager.Instance.SpawnZonesHolder.GetEnemySpawnPosition(),
                AISnakeDead);
        }
    }



    /// <summary>
    /// Spawns the named boss under actorsHolder at a boss spawn position, adds a blue radar marker
    /// for it and records its name in the round stats.
    /// </summary>
    public void AddBoss(string bossName)
    {
        GameObject boss = Instantiate(ResourcesManager.GetBoss(bossName), actorsHolder);
        
        if (boss == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no such boss, finish the game");
            GameManager.Instance.CompliteGame();
            return;
        }

        Logger.Log(LogMode.Warning, LoggerLogType.Settings, "boss added " + bossName);
        BaseBoss baseBoss = boss.GetComponent<BaseBoss>();
        baseBoss.Init(GameManager.Instance.SpawnZonesHolder.GetBossSpawnPosition());
        baseBoss.SetRadarmarker(RadarSystem.Instance.AddRadarPoint(Color.blue, baseBoss));
        GameManager.Instance.
        RoundStats.BossLevelOnField = bossName;
    }

    /// <summary>
    /// Spawns 0 to 14 missiles, because the int Random.Range excludes 15. Each missile is turned to
    /// a random whole-degree angle from 0 to 359 around Z.
    /// </summary>
    public void SpawnMissles()
    {
        int numberOfMissles = Random.Range(0, 15);
        for (int i = 0; i < numberOfMissles; i++)
        {
            GameObject missle = Instantiate(ResourcesManager.GetMissle("SimpleMissile"), actorsHolder);
            MissleAttack attack = missle.GetComponent<MissleAttack>();
            attack.CachedTransform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
        }
    }

    /// <summary>
    /// Uses the head position when there is no spawn zones holder; otherwise the holder picks the
    /// player spawn point farthest from the head.
    /// </summary>
    public void SpawnEndPortal()
    {
        Vector2 spawnPoint = MainSnake.HeadActor.Transform.position;

        if(GameManager.Instance.SpawnZonesHolder != null)
        {
            spawnPoint = GameManager.Instance.SpawnZonesHolder.GetEndPortalSpawnPosition(MainSnake.HeadActor.Transform.position);
        }

        GameObject portalSpell = GameManager.Instance.GamePool.GetPullable("FinishPortalActor");
        portalSpell.transform.position = spawnPoint;
    }

    /// <summary>
    /// A point is rejected when _x is below LevelBounds.x or above .z, or when _y is above .y or
    /// below .w. "Null" is always ignored, and YOLO is ignored while the main snake has IgnoreYOLO.
    /// A roll that lands on an ignored value returns false without spawning anything, so callers
    /// can retry.
    /// </summary>
    public virtual bool SpawnLootAtLocalPosition(float _x, float _y, List<string> _ignoreList = null)
    {
        if (_x < GameManager.Instance.LevelBounds.x ||
            _x > GameManager.Instance.LevelBounds.z ||
            _y > GameManager.Instance.LevelBounds.y ||
            _y < GameManager.Instance.LevelBounds.w)
        {
            return false;
        }

        List<string> ignoreList = new List<string>{
            "Null"
        };
        if(_ignoreList != null)
        {
            ignoreList.AddRange(_ignoreList);
        }

        if (MainSnake.IgnoreYOLO)
        {
            ignoreList.Add("YOLO");
        }


        DropTableModel loot = setting.RollModel.GameLoot.GetRandomGameplayLoot();

        if (ignoreList.Contains(loot.Value))
        {
            return false;
        }

        SpawnLootByName(new Vector3(_x, _y), loot.AssetName);
        return true;
    }

    /// <summary>
    /// Takes the pickup from the game pool by asset name and moves it to the given position.
    /// </summary>
    public GameObject SpawnLootByName(Vector3 _posToSpawn, string _name)
    {
        GameObject pickup = GameManager.Instance.GamePool.GetPullable(_name);
        if (pickup == null)
        {
            Debug.LogError("no pullable with name = " + _name);
        }

        pickup.transform.position = _posToSpawn;
        return pickup;
    }

    /// <summary>
    /// Keeps rolling until _grantedAmount spawns succeed, so zero or less spawns nothing, and
    /// failed attempts (out of bounds or ignored loot) are retried. Each offset is pushed 32 away
    /// from the centre along its sign: with radius 100, a roll of -40 becomes -72, and magnitudes
    /// range from 32 to 132. Mathf.Sign returns 1 for 0, so a zero roll becomes +32.
    /// </summary>
    public void SpawnGrantedLootInRadius(float _xLocal, float _yLocal, float _radius, int _grantedAmount, List<string> _ignoreList = null)
    {
        int amount = 0;
        while (amount < _grantedAmount)
        {
            float xPosOffset = Random.Range(-_radius, _radius);
            xPosOffset += 32 * Mathf.Sign(xPosOffset);

            float yPosOffset = Random.Range(-_radius, _radius);
            yPosOffset += 32 * Mathf.Sign(yPosOffset);

            if (SpawnLootAtLocalPosition(_xLocal + xPosOffset, _yLocal + yPosOffset, _ignoreList))
            {
                amount++;
            }
        }
    }



    /// <summary>
    /// The handler unsubscribes first so it runs only once, then sends the battle panel back to the
    /// map if one exists.
    /// </summary>
    public void OnMainSnakeDead(BaseSnake _snake, DeadReason _reason)
    {
        MainSnake.Dead -= OnMainSnakeDead;

        Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "Main snake is dead ", _reason);

        BattlePanel battlePanel = ScreenController.Instance.GetExistPanel<BattlePanel>();

        if (battlePanel != null)
        {
            battlePanel.OnGoBackToMap();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "snake is dead and we do not have BattlePanel");
        }
    }

    /// <summary>
    /// The actor is instantiated far off at (-100000,-100000,-100000). The squad bonus is applied
    /// to the given model itself, and only when the owner is the main snake and a bonus exists.
    /// </summary>
    public void AddplayerToSnake(ActorModel _modelToAdd, BaseSnake _owner)
    {
        GameObject spawnPlayer = Instantiate(ResourcesManager.GetActor(), Vector3.one * -100000f, Quaternion.identity, ActorsHolder);
        BaseActor baseActor = spawnPlayer.GetComponent<BaseActor>();

	if (_owner != null && _owner.IsMainSnake && setting.SquadBonusMatchModel != null)
	{
		setting.SquadBonusMatchModel.ApplyBonusToActor(_modelToAdd);
	}

	baseActor.SetModel(_modelToAdd);

        _owner.AddPlayer(baseActor);
    }

    /// <summary>
    /// AddSnakes registers this callback for every AI squad it spawns. It counts the kill and,
    /// until the objective is done, spawns one replacement per death.
    /// </summary>
    protected void AISnakeDead(BaseSnake _snake, DeadReason _reason)
    {
        GameManager.Instance.RoundStats.SquadsKilled++;

        if (taskDone)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "all ai snakes are created");
        }
        else
        {
            AddSnakes(1);
        }
    }


    /// <summary>
    /// These four helpers act on the actors that are in the main snake at call time, so a call does
    /// not reach actors added later.
    /// </summary>
    public void AddEffectsToAll(AbilityEffectModel effect)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.AddEffect(effect);
        }
    }

    public void AddEffectsToAll(List<AbilityEffectModel> effects)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.AddEffect(effects);
        }
    }

    public void RemoveEffectsToAll(AbilityEffectModel effect)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.RemoveEffect(effect);
        }
    }

    public void RemoveEffectsToAll(List<AbilityEffectModel> effects)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.RemoveEffect(effects);
        }
    }

    void OnDestroy()
    {
        if (Destoy != null)
            Destoy();
    }


    /// <summary>
    /// The flow event is raised before the flag and time scale change. A timeScale of 0 freezes
    /// Unity's scaled time, and Update also returns early while paused.
    /// </summary>
    public void PauseGame()
    {
        GameFlowManager.PauseGame();
        GamePaused = true;
        Time.timeScale = 0;
    }

    /// <summary>
    /// Restores timeScale to exactly 1, not to any earlier value.
    /// </summary>
    public void ContinueGame()
    {
        GameFlowManager.ContinueGame();
        GamePaused = false;
        Time.timeScale = 1;
    }

    protected virtual void SendUpdateCallForMovements(float deltaTime)
    {
        if (UpdateCall != null)
            UpdateCall(deltaTime);
    }

    void Update()
    {
        if (GamePaused)
        {
            return;
        }

        float deltaTime = Time.deltaTime;

        effectController.UpdateAllEffects(deltaTime);

        // Movement gets the same delta as effects, and subclasses can scale it by overriding
        // SendUpdateCallForMovements.
        SendUpdateCallForMovements(deltaTime);

        time += deltaTime;
        GameManager.Instance.RoundStats.TimeSpentInGame += deltaTime;

        // The accumulator is reset to 0 rather than reduced by 1, so any overshoot is dropped:
        // frames totalling 1.02 s fire the event once, and the next second counts from 0.
        if (time >= 1.0f)
        {
            time = 0.0f;

            EventsSystem.ProccessEvent(secondEvent);
        }


        // A value of -1, or any value at or below zero, means the magnet is off.
        if (LootMagnetTimeLeft > 0)
        {
            LootMagnetTimeLeft -= deltaTime;
        }
    }
    /// <summary>
    /// Returns IDs in configured order; with no setting it logs and returns an empty list.
    /// </summary>
    public List<string> GetUsedCharacters()
    {
        if (setting == null || setting.ActorModelsToInit == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "No characters used");
            return new List<string>();
        }

        List<string> result = new List<string>();

        for (int i = 0; i < setting.ActorModelsToInit.Count; i++)
        {
            result.Add(setting.ActorModelsToInit[i].ID);
        }

        return result;
    }

    public List<string> GetDeadCharacters()
    {
        if (setting == null || setting.ActorModelsToInit == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "No characters used");
            return new List<string>();
        }

        // Removes one entry per actor still in the main snake. List.Remove drops only the first
        // match, so used [A, B, C] with A and C alive yields [B].
        List<string> result = GetUsedCharacters();
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            result.Remove(actor.Model.ID);
        }

        return result;
    }

    /// <summary>
    /// The timer and the effect share one duration, and the effect is keyed by the main snake's id.
    /// </summary>
    public void TurnOnLootMagnet(string _effect, float _magnetTime)
    {
        LootMagnetTimeLeft = _magnetTime;
        effectController.AddEffect(MainSnake.SnakeId, _effect, _magnetTime);
    }

    /// <summary>
    /// Fixed at 150 for every group here, and subclasses override it.
    /// </summary>
    public virtual float GetHealthBasedOnDamagableGroup(SpriteDamagableGroup _group)
    {
        return 150f;
    }
}
