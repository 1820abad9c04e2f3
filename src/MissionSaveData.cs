using System.Collections.Generic;

/// <summary>
/// A mission's part of the saved game: the id it was saved under, its progress, the rounds it completed and, for the
/// missions that keep them, the indices of the rewards claimed.
/// </summary>
public class MissionSaveData
{
    public string Id;
    public int Progress;
    public int Completed;
    public List<int> ClaimedRewards;
}
