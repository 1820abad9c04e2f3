using System;
using Evmevan;

/// <summary>
/// A fairy bonus as the fairy settings describe it: its icon, whether it may come twice in a row, its analytics name,
/// its weight among the bonuses of each kind of fairy (0 where that fairy never gives it), and its texts.
/// </summary>
[Serializable]
public class FairyBonusData
{
    public Fairy.Bonus bonus;
    public tk2dSpriteData icon;
    public bool canAppearConsecutively;
    public string analyticsName;
    /// <summary>Weights before the advanced bonuses unlock, then for normal and for premium fairies.</summary>
    public int basicWeight;
    public int normalWeight;
    public int premiumWeight;

    private string TextKey
    {
        get { return "fairy_bonus_" + bonus.ToString().ToLowerInvariant(); }
    }

    /// <summary>The text shown when the bonus is given, with {0} for its value.</summary>
    public string InfoTextFormat
    {
        get { return Language.Get(TextKey + "_info", "Fairy"); }
    }

    public string AdTitle
    {
        get { return Language.Get(TextKey + "_adtitle", "Fairy"); }
    }

    /// <summary>The premium fairy's offer of the bonus for a video, with {0} for its value.</summary>
    public string AdDescriptionFormat
    {
        get { return Language.Get(TextKey + "_addesc", "Fairy"); }
    }
}
