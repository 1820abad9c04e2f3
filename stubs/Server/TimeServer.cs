// Stand-in for the game's time server: in-process, it answers with this machine's clock.
using System;

public static class TimeServer
{
    public static DateTime UtcNow
    {
        get { return DateTime.UtcNow; }
    }
}
