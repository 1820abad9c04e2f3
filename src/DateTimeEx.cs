using System;

/// <summary>
/// Time formats of the game's display.
/// </summary>
public static class DateTimeEx
{
    /// <summary>Total minutes and seconds: 3600 seconds give "60:00".</summary>
    public static string SecondsToMinutesString(this float seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(Math.Max(0d, Math.Floor(seconds)));
        return string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
    }

    /// <summary>Total hours, minutes and seconds: 3725 seconds give "1:02:05".</summary>
    public static string SecondsToHourMinutesString(this double seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(Math.Max(0d, Math.Floor(seconds)));
        return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }
}
