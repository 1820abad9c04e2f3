using System;

/// <summary>
/// A tournament prize: what the ranks from rankLowerBound up to the next prize's bound win.
/// </summary>
[Serializable]
public class TournamentPrizeSettings
{
    /// <summary>The best rank that wins this prize (1 is first).</summary>
    public int rankLowerBound;
    public float trophyRewardAmount;
    public float gemRewardAmount;
    /// <summary>New crystals, one each.</summary>
    public float crystalRewardAmount;
    public float skillPointRewardAmount;
}
