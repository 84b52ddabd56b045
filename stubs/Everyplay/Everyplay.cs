// Stand-in for the Everyplay gameplay-recording SDK: ready for recording on the frame after Initialize;
// records between StartRecording and StopRecording; keeps the state of the other calls.
using System;
using UnityEngine;

public static class Everyplay
{
    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;

    public static bool LowMemoryDevice { get; private set; }
    public static bool IsRecording { get; private set; }
    public static bool IsPaused { get; private set; }
    /// <summary>True once a recording was stopped.</summary>
    public static bool HasRecording { get; private set; }
    /// <summary>What Everyplay's own screen last showed: a feed path, or "lastRecording".</summary>
    public static string Shown { get; private set; }

    public static void SetLowMemoryDevice(bool state) { LowMemoryDevice = state; }

    public static void Initialize()
    {
        EngineLoop.NextFrame(() => ReadyForRecording?.Invoke(true));
    }

    public static void StartRecording()
    {
        if (IsRecording)
            return;
        IsRecording = true;
        IsPaused = false;
        RecordingStarted?.Invoke();
    }

    public static void StopRecording()
    {
        if (!IsRecording)
            return;
        IsRecording = false;
        IsPaused = false;
        HasRecording = true;
        RecordingStopped?.Invoke();
    }

    public static void PauseRecording() { IsPaused = IsRecording; }
    public static void ResumeRecording() { IsPaused = false; }

    public static void PlayLastRecording()
    {
        if (HasRecording)
            Shown = "lastRecording";
    }

    public static void ShowWithPath(string path) { Shown = path; }
}
