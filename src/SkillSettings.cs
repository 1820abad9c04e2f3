using System;
using Evmevan;
using UnityEngine;

/// <summary>
/// The skill tree's skills, kept in the SkillSettings asset under Resources: the gene lab's upgrade skills, each a stat
/// that grows by its amount with each level bought, up to its max level, and the skill shop's skills, each an item
/// bought for its cost.
/// </summary>
public class SkillSettings : ScriptableObject
{
    [Serializable]
    public class UpgradeSkillSetting
    {
        public string shortKey;
        public tk2dSpriteData icon;
        public Stat.Type statType;
        public int amountPerLevel;
        public int costPerLevel;
        public int maxLevel;

        public string Name
        {
            get { return Language.Get("skilltree_" + shortKey); }
        }

        /// <summary>The description with a place for the skill's bonus now.</summary>
        public string DescriptionFormat
        {
            get { return Language.Get("skilltree_" + shortKey + "_desc"); }
        }

        public string BonusPerLevel
        {
            get { return string.Format(Language.Get("ui_textformat_skilltree_bonusperlevel"), amountPerLevel); }
        }
    }

    [Serializable]
    public class ShopSkillSetting
    {
        public string shortKey;
        public tk2dSpriteData icon;
        public int cost;
        public ShopItem.ItemData item;

        public string Name
        {
            get { return Language.Get("skilltree_" + shortKey); }
        }

        public string Description
        {
            get { return Language.Get("skilltree_" + shortKey + "_desc"); }
        }
    }

    public UpgradeSkillSetting[] upgradeSkills;
    public ShopSkillSetting[] shopSkills;
}
