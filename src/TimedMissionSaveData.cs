using System;

/// <summary>
/// A timed mission's part of the saved game: a mission's, with the date its current period started.
/// </summary>
public class TimedMissionSaveData : MissionSaveData
{
    public DateTime StartDate;
}
