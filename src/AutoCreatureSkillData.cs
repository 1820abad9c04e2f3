using System;
using Evmevan;

/// <summary>
/// A skill a queen learns once her level reaches its requirement: a bonus to one stat, for her or for all creatures.
/// </summary>
[Serializable]
public class AutoCreatureSkillData
{
    public string name;
    public int levelRequirement;
    public tk2dSpriteData activeSprite;
    public Stat.Type statType;
    public int statAmount;

    public string Name
    {
        get { return Language.Get(name); }
    }
}
