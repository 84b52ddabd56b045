// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass): answers as a device with no
// other app installed but the packages that the environment variable ANDROID_INSTALLED_PACKAGES lists
// (comma-separated); the local notification plugin keeps its calls in AndroidJavaObject.NotificationCalls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        private const string NotificationPlugin = "net.agasper.unitynotification.UnityNotificationManager";

        /// <summary>Calls made to the notification plugin, in order: SetNotification, CancelPendingNotification, ClearShowingNotifications.</summary>
        public static readonly List<KeyValuePair<string, object[]>> NotificationCalls = new List<KeyValuePair<string, object[]>>();

        private readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (className + "." + methodName)
            {
                case "android.app.Activity.getPackageManager":
                    return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    // a launch intent only for an installed package
                    bool installed = Array.IndexOf((Environment.GetEnvironmentVariable("ANDROID_INSTALLED_PACKAGES") ?? "").Split(','), args[0]) >= 0;
                    return installed ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (className != NotificationPlugin || (methodName != "SetNotification" && methodName != "CancelPendingNotification" && methodName != "ClearShowingNotifications"))
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + methodName);
            NotificationCalls.Add(new KeyValuePair<string, object[]>(methodName, args));
            Debug.Log("Notification plugin: " + methodName + "(" + string.Join(", ", args) + ")");
        }

        // No Java reference is held.
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
