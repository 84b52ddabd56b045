using System;

/// <summary>
/// Clock, Unix-time conversion, skip prices and the time texts shown by timers.
/// </summary>
public static class TimeUtil
{
    /// <summary>
    /// Skip prices: one coin per started minute, one gem per started ten minutes (ten coins are
    /// worth a gem, as in Cash.ConverToGems).
    /// </summary>
    private const int SECONDS_PER_COIN = 60;
    private const int SECONDS_PER_GEM = 600;

    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime UtcNow
    {
        get { return DateTime.UtcNow; }
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC; DateTime.MinValue gives a negative count that LongToTime
    /// turns back into MinValue.
    /// </summary>
    public static long GetTimeFromDateInSeconds(DateTime _date)
    {
        return (_date.Ticks - epoch.Ticks) / TimeSpan.TicksPerSecond;
    }

    /// <summary>
    /// Inverse of GetTimeFromDateInSeconds; 0 is 1970, always in the past.
    /// </summary>
    public static DateTime LongToTime(long _seconds)
    {
        return new DateTime(epoch.Ticks + _seconds * TimeSpan.TicksPerSecond, DateTimeKind.Utc);
    }

    /// <summary>
    /// Price of skipping the remaining time, as a new Cash; the mask (1,0), (0,1) or (1,1) picks
    /// the currencies. Time already over costs nothing.
    /// </summary>
    public static Cash TimeToCash(TimeSpan _remaining, Cash _mask)
    {
        double seconds = Math.Max(0, _remaining.TotalSeconds);
        int coins = (int)Math.Ceiling(seconds / SECONDS_PER_COIN);
        int gems = (int)Math.Ceiling(seconds / SECONDS_PER_GEM);
        return new Cash(coins * _mask.coins, gems * _mask.gems);
    }

    /// <summary>
    /// "hh:mm:ss" with the whole hours, e.g. 26:05:09.
    /// </summary>
    public static string StringTimeFromHourMinSeconds(int _seconds)
    {
        _seconds = Math.Max(0, _seconds);
        return string.Format("{0:00}:{1:00}:{2:00}", _seconds / 3600, _seconds / 60 % 60, _seconds % 60);
    }

    /// <summary>
    /// "1h 05m", "2m 07s" or "45s".
    /// </summary>
    public static string StringTimeFromSeconds(int _seconds)
    {
        _seconds = Math.Max(0, _seconds);
        if (_seconds >= 3600)
        {
            return string.Format("{0}h {1:00}m", _seconds / 3600, _seconds / 60 % 60);
        }
        if (_seconds >= 60)
        {
            return string.Format("{0}m {1:00}s", _seconds / 60, _seconds % 60);
        }
        return string.Format("{0}s", _seconds);
    }

    /// <summary>
    /// "m:ss" with the whole minutes, e.g. 1:30 or 75:00.
    /// </summary>
    public static string StringTimeFromSecondsShort(int _seconds)
    {
        _seconds = Math.Max(0, _seconds);
        return string.Format("{0}:{1:00}", _seconds / 60, _seconds % 60);
    }

    /// <summary>
    /// Age of a post: "3d 4h", "4h" or "12m".
    /// </summary>
    public static string StringTimeFromSpanDayHour(TimeSpan _span)
    {
        if (_span < TimeSpan.Zero)
        {
            _span = TimeSpan.Zero;
        }
        if (_span.Days > 0)
        {
            return string.Format("{0}d {1}h", _span.Days, _span.Hours);
        }
        if (_span.Hours > 0)
        {
            return string.Format("{0}h", _span.Hours);
        }
        return string.Format("{0}m", _span.Minutes);
    }

    /// <summary>
    /// Countdown with its two largest units: "1d 4h", "4h 12m", "12m 05s" or "5s".
    /// </summary>
    public static string StringTimeFromTimeSpanShort(TimeSpan _span)
    {
        if (_span < TimeSpan.Zero)
        {
            _span = TimeSpan.Zero;
        }
        if (_span.Days > 0)
        {
            return string.Format("{0}d {1}h", _span.Days, _span.Hours);
        }
        if (_span.Hours > 0)
        {
            return string.Format("{0}h {1:00}m", _span.Hours, _span.Minutes);
        }
        if (_span.Minutes > 0)
        {
            return string.Format("{0}m {1:00}s", _span.Minutes, _span.Seconds);
        }
        return string.Format("{0}s", _span.Seconds);
    }
}
