using System;

/// <summary>
/// The game's clock, as the time server tells it.
/// </summary>
public class TimeManager : MonoSingleton<TimeManager>
{
    /// <summary>The game has its time from the server anew.</summary>
    public event Action OnServerTimeSynced;

    /// <summary>Whether the game knows the server's time.</summary>
    public bool IsServerTimeSync
    {
        get { return true; }
    }

    public DateTime ServerUtcTime
    {
        get { return TimeServer.UtcNow; }
    }

    /// <summary>The server's time is had when the game starts.</summary>
    private void Start()
    {
        OnServerTimeSynced?.Invoke();
    }
}
