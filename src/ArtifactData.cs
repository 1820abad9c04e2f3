using System;
using Evmevan;

/// <summary>
/// An artifact as the settings describe it: its name, icon, level cap and upgrade cost factors, and the stats it
/// gives at level 1 and for each level after.
/// </summary>
[Serializable]
public class ArtifactData
{
    public int id;
    public string name;
    public string description;
    public string analyticsName;
    public tk2dSpriteData icon;
    /// <summary>0 for no cap.</summary>
    public int maxLevel;
    public float costFactorX;
    public float costFactorY;
    public Stat.Type[] bonusStatType;
    public int[] bonusStatAmountBase;
    public int[] bonusStatAmountPerLevel;

    public string Name
    {
        get { return Language.Get(name); }
    }

    public string Description
    {
        get { return Language.Get(description); }
    }
}
