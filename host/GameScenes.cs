using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What each of the game's scenes holds, registered with the engine stand-in: the root objects and
/// the values a scene would give them. The boot scene is "Loader".
/// </summary>
public static class GameScenes
{
    public const string BOOT = "Loader";

    public static void Register()
    {
        SceneManager.Register(BOOT, BuildLoader);
        SceneManager.Register("Main", BuildMain);
        SceneManager.Register("GameScene", () => BuildBattle(false));
        SceneManager.Register("TutorialGameScene", () => BuildBattle(true));
    }

    /// <summary>Registers the scenes and loads the boot scene on the next frame.</summary>
    public static void Start()
    {
        Register();
        SceneManager.LoadScene(BOOT);
    }

    private static void BuildLoader()
    {
        var canvas = new GameObject("UIRoot");
        var root = (RectTransform)canvas.transform;
        root.sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        canvas.AddComponent<UIRoot>();

        var screens = new GameObject("ScreenController");
        var rect = (RectTransform)screens.transform;
        rect.SetParent(root, false);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        screens.AddComponent<ScreenController>();

        ScreenController.Instance.Show<LoaderPanel>(true);
    }

    private static void BuildMain()
    {
        new GameObject("StoreManager").AddComponent<StoreManager>();
        new GameObject("SoundsPlayer").AddComponent<SoundsPlayer>();
        new GameObject("LocalPushNotificationsManager").AddComponent<LocalPushNotificationsManager>();
        new GameObject("DynamicLinksHandler").AddComponent<DynamicLinksHandler>();
        new GameObject("EveryplayWraper").AddComponent<EveryplayWraper>();

        var main = new GameObject("MainController");
        main.SetActive(false);
        MainController controller = main.AddComponent<MainController>();
        controller.LevelSetups = new List<LevelSetup> { Resources.Load<LevelSetup>("Levels/Office") };
        controller.TutorialLevelSetup = Resources.Load<LevelSetup>("Levels/Tutorial");
        main.SetActive(true);
    }

    private static void BuildBattle(bool tutorial)
    {
        new GameObject("InputManager").AddComponent<InputManager>();
        new GameObject("RadarSystem").AddComponent<RadarSystem>();

        var manager = new GameObject("GameManager");
        manager.SetActive(false);
        GameManager gameManager = manager.AddComponent<GameManager>();
        if (tutorial)
        {
            var mode = new GameObject("TutorialGameMode");
            mode.transform.SetParent(manager.transform, false);
            TutorialGameMode tutorialMode = mode.AddComponent<TutorialGameMode>();
            // The scene wires the box and the container it drops; the steps spawn the enemies.
            tutorialMode.containerTutorial = Resources.Load<GameObject>("Prefabs/Collectables/ContainerTutorial");
            tutorialMode.destructable = Object.Instantiate(Resources.Load<DamagableComponent>("Prefabs/TutorialDestructable"), mode.transform);
            SetField(gameManager, "gameMode", tutorialMode);
        }
        // The level's walls are obstacles, each with its collider on its own object.
        foreach (WallObstacle wall in manager.GetComponentsInChildren<WallObstacle>(true))
        {
            wall.tag = "Obstacle";
            Object.DestroyImmediate(wall.transform.Find("boxCollider").gameObject);
            SetField(wall, "boxCollider", wall.gameObject.AddComponent<BoxCollider2D>());
        }
        manager.SetActive(true);
    }

    /// <summary>Sets a serialized field as the scene file would.</summary>
    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
