// Stand-in for the Unity engine's Debug, Application, Screen, Input and PlayerPrefs. The log prints to
// the console; PlayerPrefs are kept in a file in Application.persistentDataPath, a folder that the
// environment variable PERSISTENT_DATA_PATH can point elsewhere; there is no device, so Input reports
// no touch and no key but one a test presses.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        /// <summary>
        /// Draws nothing; in Unity the ray shows only in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // Only an exception passes a stack trace to logMessageReceived here; Unity also gives
            // one for plain logs, warnings and errors.
            Application.RaiseLog(text, message is Exception e ? e.StackTrace : string.Empty, type);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        Android = 11,
        IPhonePlayer = 8
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Version, identifier, platform, isEditor and isPlaying are fixed values here, whereas
        /// Unity takes them from the build and the running player.
        /// </summary>
        public static string version => "1.0";

        public static string identifier => "com.game.squads";

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The last address opened; there is no browser.</summary>
        public static string LastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.quitRequested = true;
            PlayerPrefs.Save();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here, but they are read-only in Unity.
        /// </summary>
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool anyKey => false;

        public static Vector3 mousePosition => Vector3.zero;

        public static int touchCount => 0;

        public static Touch[] touches => new Touch[0];

        /// <summary>Keys a test releases, by the frame whose Update sees them released.</summary>
        internal static readonly Dictionary<KeyCode, int> released = new Dictionary<KeyCode, int>();

        /// <summary>A test's key press: the key goes down and is released during the next frame.</summary>
        public static void ReleaseKeyForTest(KeyCode key) => released[key] = Time.frameCount + 1;

        public static bool GetKeyUp(KeyCode key) => released.TryGetValue(key, out int frame) && frame == Time.frameCount;

        /// <summary>
        /// Down and up are reported in the same frame here; Unity reports a key going down and
        /// coming up in separate frames.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => GetKeyUp(key);
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;

        public static string GetString(string key) => GetString(key, string.Empty);

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = (long)value;

        public static void SetFloat(string key, float value) => Values[key] = (double)value;

        public static void SetString(string key, string value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) => Values.Remove(key);

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
