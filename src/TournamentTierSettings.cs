using System;
using Evmevan;

/// <summary>
/// A tournament tier (league): its number, name and icon, the trophies that promote a player into it, and the prizes
/// of its rooms from the best rank down.
/// </summary>
[Serializable]
public class TournamentTierSettings
{
    public int tier;
    public string nameKey;
    public tk2dSpriteData tierIcon;
    public int trophyRequirement;
    public TournamentPrizeSettings[] prizes;

    public string TierName
    {
        get { return Language.Get(nameKey); }
    }
}
