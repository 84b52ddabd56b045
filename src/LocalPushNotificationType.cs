/*
 * Serializable local notification kinds; None, at 0, is the default value.
 */
using System;


[Serializable]
public enum LocalPushNotificationType
{
    None,
    DailyReward,
    ESport,
    Retention,
    DeathTicket,
}
