using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The skill tree's currency and skills: the skill points the player holds, spent on the gene lab's upgrade skills,
/// whose bonuses reach the global stats, and on the skill shop's skills, each giving its item. The points and the
/// levels are kept in the saved game.
/// </summary>
public class SkillManager : MonoSingleton<SkillManager>, ISaveGameDataHandler
{
    public class UpgradeSkill
    {
        public SkillSettings.UpgradeSkillSetting settings;

        public UpgradeSkill(SkillSettings.UpgradeSkillSetting setting)
        {
            settings = setting;
            SkillStat = new Stat(setting.statType, 0);
        }

        public int Level { get; set; }

        /// <summary>The bonus the skill gives at its level.</summary>
        public Stat SkillStat { get; private set; }

        public int CostPerLevel
        {
            get { return settings.costPerLevel; }
        }

        public bool IsMaxLevel
        {
            get { return Level >= settings.maxLevel; }
        }
    }

    public class ShopSkill
    {
        public SkillSettings.ShopSkillSetting settings;

        public int Cost
        {
            get { return settings.cost; }
        }
    }

    private class SaveData
    {
        public int SkillPoints;
        public Dictionary<string, int> Levels = new Dictionary<string, int>();
    }

    private SaveData data = new SaveData();

    public event Action OnSkillPointsUpdated;

    public List<UpgradeSkill> UpgradeSkills { get; private set; }
    public List<ShopSkill> ShopSkills { get; private set; }

    protected override void init()
    {
        base.init();
        SkillSettings settings = Resources.Load<SkillSettings>("SkillSettings");
        UpgradeSkills = settings.upgradeSkills.Select(setting => new UpgradeSkill(setting)).ToList();
        ShopSkills = settings.shopSkills.Select(setting => new ShopSkill { settings = setting }).ToList();
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Skill", this);
    }

    public int SkillPoints
    {
        get { return data.SkillPoints; }
    }

    public void AddSkillPoints(int amount)
    {
        data.SkillPoints += amount;
        if (OnSkillPointsUpdated != null)
        {
            OnSkillPointsUpdated();
        }
    }

    public bool CanUpgrade(UpgradeSkill skill)
    {
        return !skill.IsMaxLevel && SkillPoints >= skill.CostPerLevel;
    }

    /// <summary>The skill's next level for its cost in points, below its max level.</summary>
    public void Upgrade(UpgradeSkill skill)
    {
        if (CanUpgrade(skill))
        {
            skill.Level++;
            data.Levels[skill.settings.shortKey] = skill.Level;
            ApplyStat(skill);
            AddSkillPoints(-skill.CostPerLevel);
        }
    }

    /// <summary>The shop skill's item for its cost in points.</summary>
    public void Buy(ShopSkill skill)
    {
        if (SkillPoints >= skill.Cost)
        {
            AddSkillPoints(-skill.Cost);
            MonoSingleton<ShopManager>.Instance.GiveItem(skill.settings.item);
        }
    }

    /// <summary>Each upgrade skill's bonus for its level, applied anew.</summary>
    public void ApplyStats()
    {
        UpgradeSkills.ForEach(ApplyStat);
    }

    private void ApplyStat(UpgradeSkill skill)
    {
        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(skill.SkillStat);
        skill.SkillStat.amount = skill.Level * skill.settings.amountPerLevel;
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(skill.SkillStat);
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
        foreach (UpgradeSkill skill in UpgradeSkills)
        {
            int level;
            data.Levels.TryGetValue(skill.settings.shortKey, out level);
            skill.Level = level;
        }
        ApplyStats();
    }
}
