using UnityEngine;

public static class PublicVariables
{
    public static bool ShowDebugButtons;

    #region CONSTANTS

    /// <summary>
    /// Same value as PLAYFAB_COINS_KEY.
    /// </summary>
    public const string VIRTUAL_CURRENCTY_COIN = "CO";

    public const string NEW_LINE = "\n";

    /// <summary>
    /// По умолчанию скорость скролла 100.
    /// </summary>
    public const float DEFAULT_SCROLL_SENSITIVITY = 100.0f;

    /// <summary>
    /// Куда перейти при попытке оценить игру
    /// </summary>
    public const string RATE_URL = "http://google.com/";

    /// <summary>
    /// Static, not const, so it can be changed at runtime.
    /// </summary>
    public static int MAX_ACTORS_COUNT_IN_SNAKE = 8;
    public const string SECRET_TOKEN_DATA = "!!@#TOCKEN";

    /// <summary>
    /// Сколько всего можно запомнить ключей с момента старта сцены
    /// </summary>
    public const int MAX_ACTORS_MOVE_HISTORY_COUNT = 10; // 10 is max because added deleting of first index. Dirty approach

    /// <summary>
    /// Сколько всего может быть акторов в ренкере чтобы иметь возможнсть запутить игру
    /// </summary>
    public const int MIN_ACTORS_GO_BATTLE_COUNT = 3;

    /// <summary>
    /// определяет время когда начинать менять ролл во время анимаций
    /// от 0 до 2
    /// </summary>
    public const float START_ROLL_CHANGE_TIME = 1.2f;

    /// <summary>
    /// Paired with START_ROLL_CHANGE_TIME, which is 1.2; the window is 0.2 long.
    /// </summary>
    public const float END_ROLL_CHANGE_TIME = 1.4f;

    /// <summary>
    /// Задержка появления Ролла на элементах исчезновения
    /// от 0 до 1
    /// </summary>
    public const float ROLL_START_DIFF_TIME = 0.2f;

    /// <summary>
    /// Время остановки ролла на элементе
    /// --
    /// for 1 element
    /// </summary>
    public const float ROLL_STOP_TIME_IN_SECONDS_FOR_ELEMENT = 0.5f; // count it as for 1 element

    /// <summary>
    /// Время появления ролла на элементе
    /// --
    /// for 1 element
    /// </summary>
    public const float ROLL_BOUNCE_TIME_IN_SECONDS_FOR_ELEMENT = 0.5f; // count it as for 1 element

    /// <summary>
    /// Минимальное количество сундуков на одного юзера
    /// </summary>
    public const int MIN_CHEST_COUNT = 1;
    /// <summary>
    /// Максимальное количество сундуков на одного юзера
    /// </summary>
    public const int MAX_CHEST_COUNT = 3;

    /// <summary>
    /// Всего для игрока нужно сделать "ходов" для того чтобы была доступна EsportTornament
    /// </summary>
    public const int MIN_ACTORS_FOR_ESPORT = 4; // весь путь = 20 * RollElementAspector (5) = 100; считаем что 1 аватор это комп и 1 юзер => 100 / 25

    /// <summary>
    /// Время одного блинка элемента лута
    /// </summary>
    public const float LOOT_BLINK_TIME = 2;

    /// <summary>
    /// сколько по стандарту действует магнитик
    /// </summary>
    public const int LOOT_MAGNET_TIME_SEC = 10;

    /// <summary>
    /// скорость движения лута
    /// </summary>
    public const int LOOT_MAGNET_SPEED = 8000;

    /// <summary>
    /// префикс в названии атаки при инициализации
    /// 0 обязательный аргумент содержащий индекс атаки из файла DB с сопоставлением 
    /// </summary>
    public const string ATTACK_NAME_PREFIX = "Attack-{0}";

    /// <summary>
    /// префикс в названии способности при инициализации
    /// 0 обязательный аргумент содержащий индекс атаки из файла DB с сопоставлением 
    /// </summary>
    public const string ABILITY_NAME_PREFIX = "Ability-{0}";

    /// <summary>
    /// название тэга для тела препятствия
    /// </summary>
    public const string TAG_OBSTACLE = "Obstacle";
    /// <summary>
    /// название тэга для тела игрока
    /// </summary>
    public const string TAG_PLAYER = "Player";
    /// <summary>
    /// название тэга для тела ракеты
    /// </summary>
    public const string TAG_MISSLE = "Missle";

    /// <summary>
    /// размер сетки для возможных передвижений игрока и препятствий
    /// </summary>
    public const int DEFAULT_TILE_SIZE = 32;
    /// <summary>
    /// MAX_CHARACTER_LEVEL_UI is one higher, counting the level excluded here.
    /// </summary>
    public const int MAX_CHARACTER_LEVEL = 3;//The highest level of the character. Do not count goat.
    public const int MAX_CHARACTER_LEVEL_UI = 4;

    public const string PLAYFAB_CONTAINER_NAME = "CONTAINER";
    public const string PLAYFAB_CHARACTER_NAME = "CHARACTER";
    public const string PLAYFAB_TICKET_NAME = "TICKET";
    public const string PLAYFAB_COINS_RANGE_NAME = "COINS";
    public const string PLAYFAB_GEMS_RANGE_NAME = "GEMS";
    public const string PLAYFAB_DEFAULT_CATALOG_NAME = "Characters";
    /// <summary>
    /// PlayFab virtual currency codes are two characters.
    /// </summary>
    public const string PLAYFAB_COINS_KEY = "CO";
    public const string PLAYFAB_GEMS_KEY = "GE";


    public const string LOOT_TYPE_COINS = "Coins";
    public const string LOOT_TYPE_GEMS = "Gems";
    public const string LOOT_TYPE_PARCELS = "Parcel";
    public const string LOOT_TYPE_CONTAINER = "Container";
    public const string LOOT_TYPE_TICKET = "Ticket";
    public const string LOOT_TYPE_POWER_UP = "PowerUp";
    public const string LOOT_TYPE_NULL = "Null";
    public const string LOOT_TYPE_CHEST = "CHEST";

    public const string POWERUP_YOLO = "YOLO";


    /// <summary>
    /// Название пулавбл стены офисного босса
    /// </summary>
    public const string OFFICE_BOSS_WALL_KEY = "OFFICE_BOSS_WALL";
    /// <summary>
    /// Название пулавбл бумажки офисного босса при ударе об нее
    /// </summary>
    public const string OFFICE_BOSS_WALL_VFX = "OFFICE_BOSS_PAPER_FX";
    /// <summary>
    /// Название аттаки офисного босса
    /// </summary>
    public const string OFFICE_BOSS_DEATH_ATTACK = "OFFICE_BOSS_DEATH_ATTACK";


    /// <summary>
    /// Название аттаки дж босса дефолтной
    /// </summary>
    public const string DJ_BOSS_ATTACK1 = "DJ_BOSS_ATTACK1";
    /// <summary>
    /// Название аттаки дж босса случайной
    /// </summary>
    public const string DJ_BOSS_ATTACK2 = "DJ_BOSS_ATTACK2";


    public const string GUARD_BOSS_ATTACK = "GUARD_BOSS_ATTACK";
    public const string UBER_ATTACK = "UBER_ATTACK";


    /// <summary>
    /// Сколько секунд до того как у нас появится возможность снова запустиь видео что бы получить тикет
    /// </summary>
    public const int VIDEO_TICKET_RESTORE_IN_SECONDS = 604800; // 1 week = Week => Day => Hour => Min => Sec
    /// <summary>
    /// Минимальная длина имени
    /// </summary>
    public const int MIN_NAME_LENGHT = 3;  // waiting is 4

    /// <summary>
    /// Коеффициент уменьшени экспы после проигрыша
    /// </summary>
    public const float ESPORT_LOOSE_COEF = 1.0f;


    /// <summary>
    /// Коеффициент изменения ширины поля змейки
    /// </summary>
    public const float SNAKE_SPEED_CHANGE_COEFICIENT = 5.0f;
    /// <summary>
    /// Сколько монеток у нас в одной баночке.
    /// </summary>
    public const float COINS_TO_GEMS = 10.0f;

    /// <summary>
    /// Same as ClientVersionShort; both read Application.version at call time.
    /// </summary>
    public static string APP_VERSION
    {
        get
        {
            return Application.version;
        }
    }

    public const int TIME_COEF = 10;
    public const int SECOR_SIZE = 24;

    #endregion

    #region CLIENT

    public static string ClientVersion
    {
        get
        {
            return ClientVersionShort;
        }
    }

    public static string ClientVersionShort
    {
        get
        {
            return Application.version;
        }
    }

    #endregion

    public const string PLAYFAB_USE_REDEEM_RESPONCE_TYPE_ADDED = "added";
    public const string PLAYFAB_USE_REDEEM_RESPONCE_TYPE_NO_SUCH_REDEEM = "noSuchRedeem";
    public const string PLAYFAB_USE_REDEEM_RESPONCE_TYPE_ERROR = "errorHappened";


    /// <summary>
    /// Index into the difficulty list of the level json.
    /// </summary>
    public const int TUTORIAL_BATTLE_LEVEL_DIFFICULTY_ID = 0; // id in json
    /// <summary>
    /// A TextMeshPro sprite tag, shown as an image rather than text.
    /// </summary>
    public const string TUTORIAL_OFFICE_LEVEL_NAME = "<sprite=1>";
    public const string DEFAULT_BATTLE_SCENE_NAME = "GameScene";
    public const string TUTORIAL_BATTLE_SCENE_NAME = "TutorialGameScene";
    public const string TUTORIAL_FIRST_CHARACTER_ID = "AARAV_BARISTA";// ID Character in CHARACTER.json
    public const string TUTORIAL_RANDOM_GOAT_CHARACTER_ID = "SCIENTIST"; // корова была в батле с этим
    public const string TUTORIAL_CONTAINER_TUTORIAL = "CONTAINER_TUTORIAL"; // ID Container in CONTAINER.json
    public const string TUTORIAL_CONTAINER_BONUS = "CONTAINER_TUTORIAL_BONUS"; // ID Container in CONTAINER.json
    public const int TUTORIAL_BONUS_AMOUNT = 3; // container when beatted first boss on tutorial
    public const string TUTORIAL_ESPORT_TOURNAMENT_NAME = "TUTORIAL_ESPORT";
    public const float TUTORIAL_ESPORT_TIME = 60; // how much seconds for esport game
    /// <summary>
    /// Once the player has at least 20 coins, the store tutorial is not shown.
    /// </summary>
    public const int TUTORIAL_MIN_COINTS_TO_SHOW_STORE_TUTORIAL = 20; // after that no need to show store-side tutorial

    /// <summary>
    /// Уменьшению du нужно определить дату возвращения пользвоателя
    /// </summary>
    public const double RETENTION_TIME_IN_HOURS = 48.0;

    /// <summary>
    /// Seconds one video removes from a wait, per tier: 3, 5, 20 and 60 minutes.
    /// </summary>
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_BASIC = 180;
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_LOWKEY = 300;
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_BOUJEE = 1200;
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_GOAT = 3600;


    public const string END_PORTAL_ACTOR = "FinishPortalActor";
    public const string DAMAGABLE_DESTROYED_VFX = "DamagableDestroyedVFX";
    public const string LOOT_COLLECTED_VFX = "LootCollectedVFX";

    public const string FREEZE_VFX = "FreezeVFX";

    public const int LEADERBOARD_ELEMENTS = 50;
}
