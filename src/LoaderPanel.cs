/*
 * Animates a loading label and waits for localization to load. On the very first launch it stores
 * a flag in PlayerPrefs and opens the introduction panel; on later launches it loads the Main
 * scene instead.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;


public class LoaderPanel : BasePanel
{
    private const string FIRST_TIME_IN_GAME_KEY = "FirstTimeInGame";
    private const int FIRST_TIME_IN_GAME = 0;
    private const int NOT_FIRST_TIME_IN_GAME = 1;

    [SerializeField]
    private TextMeshProUGUI infoLabel = null;

    private int ticks;
    private readonly string[] strings = { "Loading", "Loading.", "Loading..", "Loading..."};
    private int index;
    private const int TICKS_TO_UPDATE = 10;

    protected override void Awake()
    {
        base.Awake();
        infoLabel.text = string.Empty;
        blockInputClose = true;
        infoLabel.text = strings[0];
    }

    private void Start()
    {
        LocalizationProvider.LoadFromLocalSettings(StartGame);
    }

    private void StartGame()
    {
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        // A missing key reads as FIRST_TIME_IN_GAME. The flag is saved before the intro shows, so
        // later launches skip it.
        int firstTimeInGame = PlayerPrefs.GetInt(FIRST_TIME_IN_GAME_KEY, FIRST_TIME_IN_GAME);
        if (firstTimeInGame == FIRST_TIME_IN_GAME)
        {
            PlayerPrefs.SetInt(FIRST_TIME_IN_GAME_KEY, NOT_FIRST_TIME_IN_GAME);
            PlayerPrefs.Save();
            Close();
            ScreenController.Instance.Show<IntroductionPanel>(true);
        }
        else
        {
            yield return SceneLoader.LoadSceneAsync("Main", LoadSceneMode.Single);
            Logger.Log(LogMode.Normal, LoggerLogType.Loading, "main scene loaded");
        }
    }

    private void Update()
    {
        ticks++;
        // ticks must exceed 10, so the label advances every 11 frames and the modulo cycles it
        // through the four strings.
        if (ticks > TICKS_TO_UPDATE)
        {
            ticks = 0;
            index++;
            infoLabel.text = strings[index % strings.Length];
        }
    }
}
