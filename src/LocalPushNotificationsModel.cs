using System;

/// <summary>
/// A local reminder to schedule: its text, when it fires (UTC) and which kind it is.
/// </summary>
public class LocalPushNotificationsModel
{
    public string Title;
    public string Content;
    public DateTime EventUTCTime;
    public LocalPushNotificationType LocalPushNotificationType;
}
