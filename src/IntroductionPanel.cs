using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections;

public class IntroductionPanel : BasePanel {
    [SerializeField] private VideoPlayer videoPlayer;      // Reference to the VideoPlayer component
    bool skipVideo = true;

    protected override void Awake() {
        base.Awake();
        // The intro panel cannot be closed by the usual input close. It ends only by loading the
        // scene.
        blockInputClose = true;      
    }

    // Unity methods
    void Start() {
        // Skipping is allowed only once. Update clears this flag, so the scene load is not started
        // again on every frame.
        skipVideo = true;
        if (videoPlayer != null) {
            videoPlayer.loopPointReached += OnVideoEnd;
            videoPlayer.Play();
        } else {
            // Without a video, the scene is loaded at once.
            StartCoroutine(LoadNextScene());
        }
    }

    /// <summary>
    /// LoadNextScene clears skipVideo, so a tap during loading does not start a second
    /// load.
    /// </summary>
    private void OnVideoEnd(VideoPlayer source) {
        // After video finishes, load the next scene
        StartCoroutine(LoadNextScene());
    }

    void Update() {
        // Check if the user skips the introduction by pressing any key or tapping the screen
        if (skipVideo && (Input.touchCount > 0 || Input.anyKey)) {
            skipVideo = false;
            StartCoroutine(LoadNextScene());
        }
    }

    IEnumerator LoadNextScene() {
        skipVideo = false;

        // If a video player is assigned, pause it before unloading the scene
        if (videoPlayer != null) {
            videoPlayer.Pause(); // Pause the video to ensure it doesn't keep playing in the background
        }

        // Load the next scene asynchronously
        yield return SceneLoader.LoadSceneAsync("Main", LoadSceneMode.Single);
        Logger.Log(LogMode.Normal, LoggerLogType.Loading, "main scene loaded");
    }
}
