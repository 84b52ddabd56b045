/*
 * Schedules and clears local notifications through a static Java class reached by
 * AndroidJavaObject, run by one persistent singleton. When the app is paused, SetAllNotifications
 * builds a LocalPushNotificationsModel for daily reward, e-sport, retention and death-timer
 * events. It passes each one to RunNotification, which turns the event time into a millisecond
 * delay and hands it to InitNotification. When the app resumes, CancelAllNotifications clears the
 * notifications being shown. The static Set methods reach the plugin through Instance, so they
 * depend on Awake having run first.
 */
using UnityEngine;

public class LocalPushNotificationsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so it keeps pointing at the first
    /// surviving object.
    /// </summary>
    public static LocalPushNotificationsManager Instance;

    /// <summary>
    /// Gates RunNotification; when false, models are still built by the Set methods but nothing is
    /// scheduled.
    /// </summary>
    private bool settingsEnabled = true;

    private readonly string MainActivity = "net.agasper.unitynotification.UnityNotificationManager";

    private void Awake()
    {
        // The early return stops a duplicate from overwriting Instance or clearing notifications
        // again before it is destroyed.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        
        DontDestroyOnLoad(gameObject);

        // Clears notifications left showing from an earlier session as soon as the manager starts.
        CancelAllNotifications();
    }

    public void RunNotification(LocalPushNotificationsModel localPushNotificationsModel)
    {
        // The delay is event time minus now; for example, an event two hours ahead gives 7,200,000
        // ms, while an event already past gives a negative value that is passed on unchanged.
        System.TimeSpan timeSpan = localPushNotificationsModel.EventUTCTime - System.DateTime.UtcNow;

        long duration = (long)timeSpan.TotalMilliseconds;

        if (settingsEnabled == true)
        {
            InitNotification(localPushNotificationsModel, duration);

            Debug.Log($"<color=red>Add push notification:{localPushNotificationsModel.LocalPushNotificationType} duration: {duration} in UTC: {System.DateTime.UtcNow.AddMilliseconds(duration)}</color>");
        }
    }

    private void InitNotification(LocalPushNotificationsModel model,
                                     long delay)
    {
        string title = model.Title;
        string message = model.Content;
        Color largeIconColor = Color.black;
        // The enum value is passed as the notification's integer id, and CancelNotification passes
        // the same integer, so a scheduled notification is cancelled by its type.
        int notificationType = (int)model.LocalPushNotificationType;

        // Packs the channels as red*65536 + green*256 + blue; with black all three are 0, so the
        // result is 0.
        int ledArgb = (int)(largeIconColor.r * 65536f +
                            largeIconColor.g * 256f +
                            largeIconColor.b);

        // The Java object is created only to reach static methods, and the using block disposes
        // the wrapper right after the call.
        using (AndroidJavaObject notification = new AndroidJavaObject(MainActivity))
        {
            notification.CallStatic("SetNotification",
            notificationType, delay, title, message, message, 1,
            1, 1, "app_icon", "notify_icon_small",
            ledArgb, "com.example.squadrivals");
        }
    }
    
    public void CancelNotification(LocalPushNotificationsModel model)
    {
        using (AndroidJavaObject pluginInstance = new AndroidJavaObject(MainActivity))
        {
            pluginInstance.CallStatic("CancelPendingNotification", (int)model.LocalPushNotificationType);
        }
    }

    public void CancelAllNotifications()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.LocalPushes, "CancelAllNotifications");

        using (AndroidJavaObject pluginInstance = new AndroidJavaObject(MainActivity))
        {
            pluginInstance.CallStatic("ClearShowingNotifications");
        }
    }

    /// <summary>
    /// Unity calls this on pause and on resume: going to the background schedules every reminder,
    /// and coming back clears those being shown.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            SetAllNotifications();
        }
        else
        {
            CancelAllNotifications();
        }
    }

    private void SetAllNotifications()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.LocalPushes, "SetAllNotifications");

        // Each call checks its own data and may schedule nothing, so the others still run when one
        // has no data.
        SetDailyRewardLocalPushNotification();
        SetESportLocalPushNotification();
        SetRetentionLocalPushNotification();
        SetDeathTimerLocalPushNotification();
    }

    public static void SetESportLocalPushNotification()
    {
        if (PlayerData.Instance == null)
        {
            return;
        }

        if (PlayerData.Instance.DataModel == null)
        {
            return;
        }

        if (PlayerData.Instance.DataModel.ESports == null)
        {
            return;
        }

        ESportsRecord lastActiveProcess = null;

        // Keeps the record that ends latest among those still running; on a tie the earlier record
        // in the list wins, and if none ends in the future nothing is scheduled.
        foreach (ESportsRecord record in PlayerData.Instance.DataModel.ESports.EsportsRecords)
        {
            if (TimeUtil.LongToTime(record.endsAt) > TimeUtil.UtcNow)
            {
                if (lastActiveProcess == null)
                {
                    lastActiveProcess = record;
                }
                else if (lastActiveProcess.endsAt < record.endsAt)
                {
                    lastActiveProcess = record;
                }
            }
        }

        if (lastActiveProcess != null)
        {
            LocalPushNotificationsModel localPushNotificationsModel = new LocalPushNotificationsModel
            {
                Title = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_ESPORT_ENDED_TITLE),
                Content = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_ESPORT_ENDED_DESCRIPTION),
                EventUTCTime = TimeUtil.LongToTime(lastActiveProcess.endsAt),
                LocalPushNotificationType = LocalPushNotificationType.ESport,
            };

            Instance.RunNotification(localPushNotificationsModel);
        }
    }

    public static void SetRetentionLocalPushNotification()
    {
        LocalPushNotificationsModel localPushNotificationsModel = new LocalPushNotificationsModel
        {
            Title = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_RETENTION_TITLE),
            Content = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_RETENTION_DESCRIPTION),
            EventUTCTime = System.DateTime.UtcNow.AddHours(PublicVariables.RETENTION_TIME_IN_HOURS),
            LocalPushNotificationType = LocalPushNotificationType.Retention,
        };

        Instance.RunNotification(localPushNotificationsModel);
    }

    public static void SetDeathTimerLocalPushNotification()
    {
        if (PlayerData.Instance == null)
        {
            return;
        }

        if (PlayerData.Instance.DataModel == null)
        {
            return;
        }

        if (PlayerData.Instance.DataModel.Characters == null)
        {
            return;
        }

        CharacterModel lastCharacterModelForRevive = null;

        // Picks the dead character whose revive time is latest, so the notification fires once
        // every dead character is revived; ties keep the earlier one.
        foreach (CharacterModel character in PlayerData.Instance.DataModel.Characters.Characters)
        {
            if (character.IsDead() == true)
            {
                if (lastCharacterModelForRevive == null)
                {
                    lastCharacterModelForRevive = character;
                }
                else if (lastCharacterModelForRevive.DeathEndsAtDateTime < character.DeathEndsAtDateTime)
                {
                    lastCharacterModelForRevive = character;
                }
            }
        }

        if (lastCharacterModelForRevive != null)
        {
            LocalPushNotificationsModel localPushNotificationsModel = new LocalPushNotificationsModel
            {
                Title = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_LAST_DEAD_REVIVED_TITLE),
                Content = LocalizationProvider.GetString(StringKey.LOCAL_PUSH_LAST_DEAD_REVIVED_DESCRIPTION),
                EventUTCTime = lastCharacterModelForRevive.DeathEndsAtDateTime,
                LocalPushNotificationType = LocalPushNotificationType.DeathTicket,
            };

            Instance.RunNotification(localPushNotificationsModel);
        }
    }

    public static void SetDailyRewardLocalPushNotification()
    {
        // Does nothing if PlayerData or its daily reward model is not loaded yet.
        if (PlayerData.Instance == null || PlayerData.Instance.DataModel == null || PlayerData.Instance.DataModel.DailyRewardModel == null)
        {
            return;
        }

        System.DateTime endDateTime = System.DateTime.MinValue;

        // The next reward is one day after the last one; for example, a last reward at 10:00 UTC
        // today gives 10:00 tomorrow, and if that time has already passed nothing is scheduled.
        endDateTime = PlayerData.Instance.DataModel.DailyRewardModel.LastRewardDate.AddDays(1);

        if (endDateTime > System.DateTime.UtcNow)
        {
            LocalPushNotificationsModel localPushNotificationsModel = new LocalPushNotificationsModel
            {
                Title = LocalizationProvider.GetString(StringKey.DAILY_REWARD_TITLE),
                Content = LocalizationProvider.GetString(StringKey.DAILY_REWARD_CONTENT),
                EventUTCTime = endDateTime,
                LocalPushNotificationType = LocalPushNotificationType.DailyReward,
            };

            Instance.RunNotification(localPushNotificationsModel);
        }
    }
}
