using System;
using Evmevan;
using UnityEngine;

/// <summary>
/// The monthly event's runes, kept in the MonthlySkillSettings asset under Resources: the card's size, the memory
/// rune that takes its first square, the runes that fill the other squares (each on as many squares as its count),
/// the final rune that each point spent past a full card upgrades, how much a boosting rune raises the runes of its
/// line, the jade experience each level asks, and the rewards a chest can hold with their weights.
/// </summary>
public class MonthlySkillSettings : ScriptableObject
{
    public enum ColorType
    {
        Blue,
        Gold,
        Green,
        Legendary,
        Purple,
        Red
    }

    public enum SkillType
    {
        Normal,
        Memory
    }

    /// <summary>What a rune does to the card once it is activated, beside its own bonus.</summary>
    public enum SpecialAction
    {
        Nothing,
        BoostHorizontal,
        BoostVertical
    }

    [Serializable]
    public class SkillSetting
    {
        public string shortKey;
        public tk2dSpriteData icon;
        public ColorType colorType;
        public SkillType skillType;
        public SpecialAction activateAction;
        /// <summary>The bonus once activated; for the memory rune, per jade level; for the final rune, per upgrade
        /// level.</summary>
        public Stat[] stats;
        /// <summary>The squares of the card that hold this rune.</summary>
        public int cardCount;

        public string Name
        {
            get { return Language.Get("monthlyskill_" + shortKey); }
        }
    }

    private static MonthlySkillSettings instance;

    public int cardSize;
    public SkillSetting memorySkill;
    public SkillSetting[] cardSkills;
    public SkillSetting finalSkill;
    /// <summary>A boosted rune's bonus is multiplied by this.</summary>
    public int boostMultiplier;
    /// <summary>The jade experience level 1 asks; each level after asks requiredExpPerLevel more.</summary>
    public int baseRequiredExp;
    public int requiredExpPerLevel;
    public RewardItemData[] chestRewards;
    public int[] chestRewardWeights;

    public static MonthlySkillSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<MonthlySkillSettings>("MonthlySkillSettings");
            }
            return instance;
        }
    }
}
