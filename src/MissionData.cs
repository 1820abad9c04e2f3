using UnityEngine;

/// <summary>
/// A mission as its data asset describes it: the objective it counts, the ladder of targets with the reward paired
/// to each, and how it repeats once a target is reached.
/// </summary>
public class MissionData : ScriptableObject
{
    public string id;
    public MissionManager.Objective objective;
    /// <summary>At least one, and at least as many as the rewards.</summary>
    public int[] targets;
    public RewardItemData[] rewards;
    public bool isRepeatable;
    /// <summary>Progress past a completed target counts toward the next.</summary>
    public bool isRolloverProgress;
    public bool isClearProgressWhenRepeating;
    /// <summary>0 for no limit.</summary>
    public int maximumCompletions;
}
