using System;

/// <summary>
/// Server time as Unix seconds (the game server runs on this machine's clock) and its date conversions.
/// </summary>
public class UT_TimeSystem : Singleton<UT_TimeSystem>
{
    public const int SecondsOfMinute = 60;
    public const int SecondsOfHour = 3600;
    public const int SecondsOfDay = 86400;

    static readonly DateTime ms_kEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary> The server's time zone, as seconds east of UTC. </summary>
    public double timezoneOffsetSeconds = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds;

    public ulong GetServerTime()
    {
        return (ulong)(DateTime.UtcNow - ms_kEpoch).TotalSeconds;
    }

    /// <summary> Seconds from the given server time until now (negative for a time still to come). </summary>
    public int GetServerTimeSpan(ulong uiTime)
    {
        return (int)((long)GetServerTime() - (long)uiTime);
    }

    public DateTime GetServerDateTime()
    {
        return CTimeToDate(GetServerTime()).AddSeconds(timezoneOffsetSeconds);
    }

    /// <summary> Unix seconds as a UTC date. </summary>
    public static DateTime CTimeToDate(double fSeconds)
    {
        return ms_kEpoch.AddSeconds(fSeconds);
    }

    public static string GetFormatTime(ulong uiSeconds)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", uiSeconds / SecondsOfHour, uiSeconds % SecondsOfHour / SecondsOfMinute, uiSeconds % SecondsOfMinute);
    }
}
