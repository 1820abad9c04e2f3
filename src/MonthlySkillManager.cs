using System;
using System.Collections.Generic;
using System.Linq;
using Evmevan;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The monthly event's runes: the skill points (jade) the player holds and has collected this month, the month's
/// bingo card of rune skills with the order its squares are revealed in, the final rune beside the card, and the chests
/// that complete lines give. A point spent reveals the next square (the memory rune first); once the card is full it
/// upgrades the final rune. Each activated rune adds its bonus to the global stats; a boosting rune multiplies the
/// bonus of the runes on its row or column. A new card comes with each new MONTHLY event. All of it is kept in the
/// saved game.
/// </summary>
public class MonthlySkillManager : MonoSingleton<MonthlySkillManager>, ISaveGameDataHandler
{
    /// <summary>One rune of the card: its square, whether it is activated, and whether a boosting rune raises it.</summary>
    public class MonthlySkill
    {
        protected readonly MonthlySkillSettings.SkillSetting settings;

        public MonthlySkill(MonthlySkillSettings.SkillSetting settings, int itemIndex)
        {
            this.settings = settings;
            ItemIndex = itemIndex;
            Stats = settings.stats.Select(stat => new Stat(stat.type, 0)).ToList();
        }

        /// <summary>Its square on the card; the final rune's is the one past the card's last.</summary>
        public int ItemIndex { get; private set; }

        public bool IsActivated { get; set; }

        public bool IsBoosted { get; set; }

        public MonthlySkillSettings.ColorType ColorType
        {
            get { return settings.colorType; }
        }

        public MonthlySkillSettings.SkillType SkillType
        {
            get { return settings.skillType; }
        }

        public MonthlySkillSettings.SpecialAction ActivateAction
        {
            get { return settings.activateAction; }
        }

        public tk2dSpriteData Icon
        {
            get { return settings.icon; }
        }

        public string Name
        {
            get { return settings.Name; }
        }

        /// <summary>The bonus it gives, or would give once activated, and what it does to its line.</summary>
        public string Description
        {
            get
            {
                List<string> lines = settings.stats.Select(stat => new Stat(stat.type, GetAmount(stat)).GetDescription(false)).ToList();
                if (ActivateAction != MonthlySkillSettings.SpecialAction.Nothing)
                {
                    lines.Add(Language.Get("monthlyskill_action_" + ActivateAction));
                }
                return string.Join("\n", lines);
            }
        }

        /// <summary>The grants it holds in the global stats: its bonus while activated, else 0.</summary>
        public List<Stat> Stats { get; private set; }

        /// <summary>What one of its bonus stats amounts to: doubled (by the settings' multiplier) while boosted.</summary>
        protected virtual int GetAmount(Stat stat)
        {
            return IsBoosted ? stat.amount * MonthlySkillSettings.Instance.boostMultiplier : stat.amount;
        }

        public void UpdateStats()
        {
            for (int i = 0; i < Stats.Count; i++)
            {
                Stats[i].amount = IsActivated ? GetAmount(settings.stats[i]) : 0;
            }
        }
    }

    /// <summary>The memory rune: its bonus grows with each jade level.</summary>
    public class MonthlyMultiLevelSkill : MonthlySkill
    {
        public MonthlyMultiLevelSkill(MonthlySkillSettings.SkillSetting settings, int itemIndex) : base(settings, itemIndex)
        {
        }

        /// <summary>The bonus per level.</summary>
        public Stat[] SkillStats
        {
            get { return settings.stats; }
        }

        public int Level
        {
            get { return MonoSingleton<MonthlyLevelManager>.Instance.Level; }
        }

        /// <summary>The bonus of each stat at the jade level now.</summary>
        public float[] GetLevelStatAmounts()
        {
            return settings.stats.Select(stat => (float)GetAmount(stat)).ToArray();
        }

        protected override int GetAmount(Stat stat)
        {
            return stat.amount * Level;
        }
    }

    /// <summary>The final rune: activated with the first point spent past a full card, one level up with each after.</summary>
    public class MonthlyUpgradeSkill : MonthlySkill
    {
        public MonthlyUpgradeSkill(MonthlySkillSettings.SkillSetting settings, int itemIndex) : base(settings, itemIndex)
        {
        }

        public int UpgradeLevel { get; set; }

        /// <summary>The bonus per level times its level; before the first, what the first level gives.</summary>
        protected override int GetAmount(Stat stat)
        {
            return stat.amount * Math.Max(UpgradeLevel, 1);
        }
    }

    private class SaveData
    {
        public string EventCode;
        public int SkillPoints;
        public int CollectedSkillPoints;
        public int ChestsAvailable;
        public List<string> CardSkillKeys = new List<string>();
        public List<int> IndexDropSet = new List<int>();
        public int ActivatedCount;
        public int FinalSkillLevel;
    }

    private SaveData data = new SaveData();
    private List<MonthlySkill> cardSkills;

    public event Action OnSkillPointsUpdated;

    /// <summary>Raised when a card has been made or loaded.</summary>
    public event Action OnMonthlySkillsInit;

    public BingoCard<MonthlySkill> MonthlyBingoCard { get; private set; }

    public MonthlyUpgradeSkill FinalSkill { get; private set; }

    public int SkillPoints
    {
        get { return data.SkillPoints; }
    }

    /// <summary>Every point gained this month, spent or not.</summary>
    public int MonthlyCollectedSkillPoints
    {
        get { return data.CollectedSkillPoints; }
    }

    public int ChestsAvailable
    {
        get { return data.ChestsAvailable; }
    }

    /// <summary>The squares of the card in the order points reveal them; the memory rune's square comes first.</summary>
    public List<int> IndexDropSet
    {
        get { return data.IndexDropSet; }
    }

    public int TotalBingoItems
    {
        get { return MonthlyBingoCard.Count; }
    }

    /// <summary>The card's activated squares plus the final rune's levels, so it can pass TotalBingoItems.</summary>
    public int ActivatedSkillsCount
    {
        get { return data.ActivatedCount + FinalSkill.UpgradeLevel; }
    }

    /// <summary>The id of the MONTHLY event the card belongs to.</summary>
    public string CurrentUniqueEventCode
    {
        get { return data.EventCode; }
    }

    /// <summary>The id of the MONTHLY event the events server gives now: the running one, else the last scheduled; null
    /// when none is scheduled.</summary>
    public static string GetMonthlyEventCode()
    {
        EventsManager.Event monthlyEvent = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("MONTHLY");
        return monthlyEvent == null ? null : monthlyEvent.id;
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("MonthlySkill", this);
        StartMonth(GetMonthlyEventCode());
    }

    public void AddSkillPoints(int amount)
    {
        data.SkillPoints += amount;
        if (amount > 0)
        {
            data.CollectedSkillPoints += amount;
        }
        if (OnSkillPointsUpdated != null)
        {
            OnSkillPointsUpdated();
        }
    }

    /// <summary>Spends a point on the next square in the drop order, or on the final rune's next level once the card
    /// is full; each line the square completes gives a chest. Returns the rune activated.</summary>
    public MonthlySkill ActivateNextSkill()
    {
        MonthlySkill skill;
        if (data.ActivatedCount < cardSkills.Count)
        {
            skill = cardSkills[data.IndexDropSet[data.ActivatedCount]];
            skill.IsActivated = true;
            data.ActivatedCount++;
            data.ChestsAvailable += MonthlyBingoCard.GetCompletedLines(skill.ItemIndex).Length;
        }
        else
        {
            skill = FinalSkill;
            FinalSkill.IsActivated = true;
            FinalSkill.UpgradeLevel++;
            data.FinalSkillLevel = FinalSkill.UpgradeLevel;
        }
        ApplyStats();
        AddSkillPoints(-1);
        return skill;
    }

    /// <summary>Opens a chest: one of the settings' rewards, picked by weight.</summary>
    public RewardItemData OpenChest()
    {
        data.ChestsAvailable--;
        MonthlySkillSettings settings = MonthlySkillSettings.Instance;
        return RandomEx.WeightedChoice(settings.chestRewards, settings.chestRewardWeights);
    }

    /// <summary>The bonuses of the activated runes, one total per stat.</summary>
    public List<Stat> GetAttributeStats()
    {
        return AllSkills().SelectMany(skill => skill.Stats).Where(stat => stat.amount != 0).GroupBy(stat => stat.type)
            .Select(group => new Stat(group.Key, group.Sum(stat => stat.amount))).ToList();
    }

    /// <summary>Each activated rune's bonus for the jade level and the boosts now, applied anew.</summary>
    public void ApplyStats()
    {
        foreach (MonthlySkill skill in cardSkills)
        {
            skill.IsBoosted = false;
        }
        foreach (MonthlySkill booster in cardSkills.Where(skill => skill.IsActivated && skill.ActivateAction != MonthlySkillSettings.SpecialAction.Nothing))
        {
            BingoCard.LineAxis axis = booster.ActivateAction == MonthlySkillSettings.SpecialAction.BoostHorizontal ? BingoCard.LineAxis.Horizontal : BingoCard.LineAxis.Vertical;
            foreach (int index in MonthlyBingoCard.GetBingoLine(axis, booster).Indices.Where(index => index != booster.ItemIndex))
            {
                cardSkills[index].IsBoosted = true;
            }
        }
        foreach (MonthlySkill skill in AllSkills())
        {
            skill.Stats.ForEach(MonoSingleton<GlobalStatSystem>.Instance.RemoveStat);
            skill.UpdateStats();
            skill.Stats.ForEach(MonoSingleton<GlobalStatSystem>.Instance.AddStat);
        }
    }

    private IEnumerable<MonthlySkill> AllSkills()
    {
        return cardSkills.Concat(new MonthlySkill[] { FinalSkill });
    }

    /// <summary>A new month: no points, no chests and a new card, its runes and its drop order shuffled after the
    /// memory rune.</summary>
    private void StartMonth(string eventCode)
    {
        MonthlySkillSettings settings = MonthlySkillSettings.Instance;
        data = new SaveData { EventCode = eventCode };
        data.CardSkillKeys.Add(settings.memorySkill.shortKey);
        data.CardSkillKeys.AddRange(RandomEx.Shuffle(settings.cardSkills.SelectMany(skill => Enumerable.Repeat(skill.shortKey, skill.cardCount)).ToArray()));
        data.IndexDropSet.Add(0);
        data.IndexDropSet.AddRange(RandomEx.Shuffle(Enumerable.Range(1, data.CardSkillKeys.Count - 1).ToArray()));
        BuildCard();
        if (OnSkillPointsUpdated != null)
        {
            OnSkillPointsUpdated();
        }
    }

    /// <summary>The card of the data's runes, with the first ActivatedCount squares of the drop order activated.</summary>
    private void BuildCard()
    {
        MonthlySkillSettings settings = MonthlySkillSettings.Instance;
        if (cardSkills != null)
        {
            foreach (MonthlySkill skill in AllSkills())
            {
                skill.Stats.ForEach(MonoSingleton<GlobalStatSystem>.Instance.RemoveStat);
            }
        }
        MonthlySkillSettings.SkillSetting[] skillSettings = settings.cardSkills.Concat(new[] { settings.memorySkill }).ToArray();
        cardSkills = new List<MonthlySkill>();
        for (int i = 0; i < data.CardSkillKeys.Count; i++)
        {
            MonthlySkillSettings.SkillSetting setting = Array.Find(skillSettings, candidate => candidate.shortKey == data.CardSkillKeys[i]);
            cardSkills.Add(setting.skillType == MonthlySkillSettings.SkillType.Memory ? new MonthlyMultiLevelSkill(setting, i) : new MonthlySkill(setting, i));
        }
        for (int i = 0; i < data.ActivatedCount; i++)
        {
            cardSkills[data.IndexDropSet[i]].IsActivated = true;
        }
        MonthlyBingoCard = new BingoCard<MonthlySkill>(settings.cardSize, cardSkills, skill => skill.IsActivated);
        FinalSkill = new MonthlyUpgradeSkill(settings.finalSkill, cardSkills.Count) { UpgradeLevel = data.FinalSkillLevel, IsActivated = data.FinalSkillLevel > 0 };
        ApplyStats();
        if (OnMonthlySkillsInit != null)
        {
            OnMonthlySkillsInit();
        }
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    /// <summary>The saved month, unless the events server now gives another MONTHLY event: then a new month.</summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        SaveData saved = JsonConvert.DeserializeObject<SaveData>(dataString);
        string eventCode = GetMonthlyEventCode();
        if (eventCode != null && eventCode != saved.EventCode)
        {
            StartMonth(eventCode);
            return;
        }
        data = saved;
        BuildCard();
        if (OnSkillPointsUpdated != null)
        {
            OnSkillPointsUpdated();
        }
    }
}
