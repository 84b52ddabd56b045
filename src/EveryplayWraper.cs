/*
 * Singleton component that drives Everyplay gameplay recording from game flow. Start initializes
 * the plugin and hooks the GameFlowManager start, end, pause and continue events to the recording
 * calls. recordIsSuported comes from the plugin's ReadyForRecording callback, isRecording follows
 * the plugin's started and stopped callbacks, and isRecordingFinished marks a stopped recording as
 * ready for playback. Every recording action also requires the EveryplayEnabled game setting.
 */
using UnityEngine;

public class EveryplayWraper : MonoBehaviour
{
    private const string LATEST_FEED = "/feed/game";
    private bool recordIsSuported;
    private bool isRecording;
    private bool isRecordingFinished;
    private static EveryplayWraper instance = null;

    public static EveryplayWraper Instance
    {
        get
        {
            // When no instance exists, a new GameObject is created with the instance id appended
            // to its name. AddComponent runs Awake at once, which finds instance null, claims it
            // and marks the object DontDestroyOnLoad; the assignment here then stores the same
            // component.
            if (instance != null)
            {
                return instance;
            }

            var obj = new GameObject("EveryplayWraper");
            if (obj != null)
            {
                obj.name = obj.name + obj.GetInstanceID();
                instance = obj.AddComponent<EveryplayWraper> ();
                return instance;
            }

            return null;
        }
    }
    
    public bool RecordIsSuported
    {
        get
        {
            return recordIsSuported;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return GameSettingsData.Instance.EveryplayEnabled;
        }
    }

    public bool IsReplayEnabled
    {
        get
        {
            return IsEnabled && RecordIsSuported;
        }
    }

    public bool IsReplayVideoReady
    {
        get
        {
            return IsReplayEnabled && isRecordingFinished;
        }
    }

    void Awake()
    {
        // A second copy, such as one placed in a scene after the singleton exists, destroys its
        // own GameObject.
        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Everyplay.SetLowMemoryDevice(true);
        Everyplay.Initialize();
        // StartRecording only asks the plugin to record; isRecording becomes true only when the
        // RecordingStarted callback arrives.
        Everyplay.ReadyForRecording += OnReadyForRecording;
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
        GameFlowManager.EventStartGame += StartRecording;
        GameFlowManager.EventEndGame += StopRecording;
        GameFlowManager.EventPauseGame += PauseRecording;
        GameFlowManager.EventContinueGame += ResumeRecording;
    }

    public void OnReadyForRecording(bool _enabled)
    {
        recordIsSuported = _enabled;
        Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, "OnReadyForRecording=" + recordIsSuported);

        // Acts only while a recording is live: a supported report resumes it, and an unsupported
        // report goes through StopRecording.
        if (isRecording)
        {
            if (recordIsSuported)
            {
                ResumeRecording();
            }
            else
            {
                StopRecording();
            }
        }
    }


    public void StartRecording()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, "StartRecording recordIsSuported=" + recordIsSuported);
        if (IsEnabled && recordIsSuported)
        {
            // Cleared at the start so that IsReplayVideoReady and ShowSharingModal stay false
            // until this round's recording stops.
            isRecordingFinished = false;
            Everyplay.StartRecording();
        }
    }

    public void StopRecording()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, "StopRecording recordIsSuported=" + recordIsSuported);

        if (IsEnabled && recordIsSuported)
        {
            // Set before the plugin call; it stays true until the next StartRecording and enables
            // PlayLastRecording.
            isRecordingFinished = true;
            Everyplay.StopRecording();
        }
    }

    public void PauseRecording()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, "PauseRecording recordIsSuported=" + recordIsSuported);
        // Pause and resume also require isRecording, so they do nothing until the plugin confirms
        // that a recording has started.
        if (IsEnabled && recordIsSuported && isRecording)
        {
            Everyplay.PauseRecording();
        }
    }

    public void ResumeRecording()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, "ResumeRecording recordIsSuported=" + recordIsSuported);
        if (IsEnabled && recordIsSuported && isRecording)
        {
            Everyplay.ResumeRecording();
        }
    }

    private void RecordingStarted()
    {
        isRecording = true;
        Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, "RecordingStarted");
    }

    private void RecordingStopped()
    {
        isRecording = false;
        Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, "RecordingStopped");
    }

    public void ShowSharingModal()
    {
        // Playback requires a recording stopped through StopRecording, tracked by
        // isRecordingFinished.
        if (IsEnabled && recordIsSuported && isRecordingFinished)
        {
            Everyplay.PlayLastRecording();
        }
    }

    public void ShowLastFeed()
    {
        // Opens the plugin view at LATEST_FEED; unlike the recording actions, it checks neither
        // IsEnabled nor support.
        Everyplay.ShowWithPath(LATEST_FEED);
    }
}
