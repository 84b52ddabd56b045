/// <summary>
/// Holds one rolled level: difficulty, objective and loot. Setting the difficulty also looks up its
/// DifficultySetup by enum name. Levels can be rolled at random, fixed for the tutorial, or cycled
/// step by step. GetProcessor turns the objective into an event processor whose target comes from
/// the difficulty settings, and RecalculateRollLoot feeds both sets of loot coefficients into the
/// loot model.
/// </summary>
public class LevelRollModel
{
    GameDifficulty gameDifficult;
    GameObjective gameObjective;
    RollLootModel gameLoot;
    public DifficultySetup difficultySettings;

    public LevelRollModel()
    {

    }


    /// <summary>
    /// Integer inputs are cast straight to the enums. Difficulty goes through the property, so its
    /// settings are looked up too.
    /// </summary>
    public LevelRollModel(int _dificulty, int _gameObjective, int _lootId)
    {
        GameDifficult = (GameDifficulty)_dificulty;
        gameObjective = (GameObjective)_gameObjective;
        gameLoot = SettingsProvider.Instance.RollLoot.GetLootModel(_lootId);
    }

    public GameDifficulty GameDifficult
    {
        get
        {
            return gameDifficult;
        }
        set
        {
            gameDifficult = value;
            // Matches a setup whose Name equals the enum's text; if none matches,
            // difficultySettings becomes null.
            difficultySettings = SettingsProvider.Instance.Difficulties.Difficulties.Find(diff => diff.Name.Equals(GameDifficult.ToString()));
        }
    }

    public GameObjective GameObjective
    {
        get
        {
            return gameObjective;
        }

        set
        {
            gameObjective = value;
        }
    }

    public RollLootModel GameLoot
    {
        get
        {
            return gameLoot;
        }
    }

    public void GenerateLevel()
    {
        // Range with int bounds excludes 4, so each roll yields underlying values 0 to 3.
        GameDifficult = (GameDifficulty)UnityEngine.Random.Range(0, 4);
        GameObjective = (GameObjective)UnityEngine.Random.Range(0, 4);
        gameLoot = SettingsProvider.Instance.RollLoot.GetRandomModel();
    }

    public void SetTutorialLevel()
    {
        GameDifficult = GameDifficulty.Easy;
        GameObjective = GameObjective.Battle;
        gameLoot = SettingsProvider.Instance.RollLoot.GetTutorialRoll();
    }

    public void AddDifficulty()
    {
        // Steps one value forward and wraps to Easy on reaching Last.
        GameDifficult = gameDifficult + 1;
        if (GameDifficult == GameDifficulty.Last)
        {
            GameDifficult = GameDifficulty.Easy;
        }
    }

    public void AddObjective()
    {
        // Steps one value forward and wraps to Payday on reaching Last.
        GameObjective = gameObjective + 1;
        if (GameObjective == GameObjective.Last)
        {
            GameObjective = GameObjective.Payday;
        }
    }

    public void GetRandomLoot()
    {
        gameLoot = SettingsProvider.Instance.RollLoot.GetRandomModel();
    }




    public BaseEventProcessor GetProcessor()
    {
        BaseEventProcessor ret = null;
        if (difficultySettings == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "Bad game setitng!");
        }
        // The target count depends on the objective. The same number becomes kills, collected coin
        // value or elapsed time, depending on the processor chosen below.
        int objectiveAmount = difficultySettings.GetRandomValueBasedOnGameObjective(GameObjective);
        switch (GameObjective)
        {
            // Boss and Battle both count enemy actor deaths.
            case GameObjective.Boss:
                ret = new EnemyActorDeadProcessor(objectiveAmount, SystemEventType.Battle);
                break;
            case GameObjective.Payday:
                ret = new CoinValueCollectedeventProcessor(objectiveAmount, SystemEventType.Battle);
                break;
            case GameObjective.Battle:
                ret = new EnemyActorDeadProcessor(objectiveAmount, SystemEventType.Battle);
                break;
            case GameObjective.Survival:
                ret = new TimePassedProcessor(objectiveAmount, SystemEventType.Battle);
                break;
            default:
                Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "Bad game setitng!");
                break;
        }

        return ret;
    }

    public void RecalculateRollLoot(DifficultySetup setup, GameObjectiveSetup objective)
    {
        // Applies the difficulty's coefficients and then the objective's to the same loot model,
        // in that order.
        gameLoot.UpdateCoeficients(setup.CommonLootCoef, setup.UncommonLootCoef, setup.RareLootCoef);
        gameLoot.UpdateCoeficients(objective.CommonLootCoef, objective.UncommonLootCoef, objective.RareLootCoef);
    }

    public static string GetDifficaltyName(GameDifficulty gameDifficulty)
    {
        switch (gameDifficulty)
        {
            case GameDifficulty.Easy:
                return LocalizationProvider.GetString(StringKey.DIFFICULTY_EASY);
            case GameDifficulty.Normal:
                return LocalizationProvider.GetString(StringKey.DIFFICULTY_NORMAL);
            case GameDifficulty.Hard:
                return LocalizationProvider.GetString(StringKey.DIFFICULTY_HARD);
            case GameDifficulty.Nightmare:
                return LocalizationProvider.GetString(StringKey.DIFFICULTY_NIGHTMARE);
        }
        // Any other value yields an empty string.
        return string.Empty;
    }

    public static string GetModeName(GameObjective gameObjective)
    {
        switch (gameObjective)
        {
            case GameObjective.Payday:
                return LocalizationProvider.GetString(StringKey.MODE_PAYDAY);
            case GameObjective.Survival:
                return LocalizationProvider.GetString(StringKey.MODE_SURVIVAL);
            case GameObjective.Battle:
                return LocalizationProvider.GetString(StringKey.MODE_BATTLE);
            case GameObjective.Boss:
                return LocalizationProvider.GetString(StringKey.MODE_BOSS);
        }
        return string.Empty;
    }
}
