using System;
using Evmevan;

/// <summary>
/// A power-up as the settings describe it: its name and icon, the crab level that unlocks it, its cost, duration,
/// cooldown and value by level, the stats its value goes to while it is active, and its talents with the level they
/// need.
/// </summary>
[Serializable]
public class PowerUpData
{
    public string name;
    /// <summary>A text key with {0} for the value and {1} for the duration in seconds.</summary>
    public string description;
    public tk2dSpriteData iconSprite;
    public int unlockLevelRequirement;
    public double baseCost;
    public double costGrowth;
    public float duration;
    public float durationPerLevel;
    public float cooldown;
    public int baseValue;
    public int valuePerLevel;
    public Stat.Type[] bonusStatType = new Stat.Type[0];
    /// <summary>Above 0, each activation raises the level by one up to this cap and adds a duration.</summary>
    public int maxStacks;
    public PowerUpTalentData[] talents = new PowerUpTalentData[0];
    /// <summary>The level from which a talent can be chosen.</summary>
    public int talentLevelRequirement;

    public string Name
    {
        get { return Language.Get(name); }
    }
}
