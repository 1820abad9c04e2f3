using System;

/// <summary>
/// The game's clock, as the time server tells it.
/// </summary>
public class TimeManager : MonoSingleton<TimeManager>
{
    /// <summary>Whether the game knows the server's time.</summary>
    public bool IsServerTimeSync
    {
        get { return true; }
    }

    public DateTime ServerUtcTime
    {
        get { return TimeServer.UtcNow; }
    }
}
