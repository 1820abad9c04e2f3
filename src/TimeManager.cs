using System;

/// <summary>
/// The game's clock, as the time server tells it.
/// </summary>
public class TimeManager : MonoSingleton<TimeManager>
{
    public DateTime ServerUtcTime
    {
        get { return TimeServer.UtcNow; }
    }
}
