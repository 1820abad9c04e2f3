using Newtonsoft.Json;

/// <summary>
/// A queen: bought with gold, she then spawns her creatures on her own. At set levels she learns her skills, and
/// once she has them all and reaches her evolve level she can evolve, which raises her damage and changes her skin.
/// </summary>
public class AutoCreatureSlot : CreatureSlot
{
    public enum DiggingState
    {
        Locked,
        Available,
        InProgress,
        Completed
    }

    public AutoCreatureSlot(AutoCreatureSlotSetting setting)
    {
        BaseSetting = setting;
        CreatureType = UpgradeSystem.CreatureUpgradeType.AutoCreature;
    }

    public AutoCreatureSlotSetting Setting
    {
        get { return (AutoCreatureSlotSetting)BaseSetting; }
    }

    public AutoCreatureSkillData[] CreatureSkills
    {
        get { return Setting.skills; }
    }

    /// <summary>How many of her skills she has learned, in order.</summary>
    public int CurrentSkillUnlock { get; private set; }

    public AutoCreatureSkillData NextCreatureSkill
    {
        get { return CreatureSkills.HasIndex(CurrentSkillUnlock) ? CreatureSkills[CurrentSkillUnlock] : null; }
    }

    public int NextCreatureSkillLevelRequirement
    {
        get { return NextCreatureSkill == null ? 0 : NextCreatureSkill.levelRequirement; }
    }

    public bool IsNextSkillRequirementMet
    {
        get { return NextCreatureSkill != null && Level >= NextCreatureSkillLevelRequirement; }
    }

    public int EvolveLevel
    {
        get { return Setting.evolveLevel; }
    }

    public bool IsEvolved { get; private set; }

    public bool IsEvolveRequirementMet
    {
        get { return !IsEvolved && NextCreatureSkill == null && Level >= EvolveLevel; }
    }

    /// <summary>A veteran learns each skill as soon as her level reaches it.</summary>
    public bool IsVeteran { get; private set; }

    public bool IsAutoSkillUpgradeLevelMet
    {
        get { return IsEvolved; }
    }

    public DiggingState CurrentDiggingState { get; private set; }

    /// <summary>Seconds between two of her spawns.</summary>
    public float SpawnInterval
    {
        get { return Setting.spawnInterval; }
    }

    public BigNumber FinalDPS
    {
        get { return FinalDamage * (1d / SpawnInterval); }
    }

    /// <summary>Her first skin, or her second once she has evolved.</summary>
    public override string SelectedSkin
    {
        get { return BaseSetting.skinDataList[IsEvolved && BaseSetting.skinDataList.Length > 1 ? 1 : 0].name; }
    }

    public void LearnNextSkill()
    {
        AutoCreatureSkillData skill = NextCreatureSkill;
        CurrentSkillUnlock++;
        AddStat(new Stat(skill.statType, skill.statAmount));
    }

    public void Evolve()
    {
        IsEvolved = true;
        TriggerStatsChanged();
        TriggerCreatureChanged();
    }

    public void SetVeteran()
    {
        IsVeteran = true;
        TriggerCreatureChanged();
    }

    /// <summary>Locked again at level 0, with no skills and not evolved, for a new run.</summary>
    public override void Reset()
    {
        CurrentSkillUnlock = 0;
        IsEvolved = false;
        IsVeteran = false;
        base.Reset();
        TriggerCreatureChanged();
    }

    public override string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new AutoCreatureSlotSaveData { Lvl = Level, Skills = CurrentSkillUnlock, Evolved = IsEvolved, Veteran = IsVeteran });
    }

    /// <summary>Restores her without the unlock's events: a queen bought before is unlocked, and learns her skills again.</summary>
    public override void LoadSaveGameData(int versionNumber, string dataString)
    {
        AutoCreatureSlotSaveData data = JsonConvert.DeserializeObject<AutoCreatureSlotSaveData>(dataString);
        Level = data.Lvl;
        isLocked = Level == 0;
        IsEvolved = data.Evolved;
        IsVeteran = data.Veteran;
        while (CurrentSkillUnlock < data.Skills && NextCreatureSkill != null)
        {
            LearnNextSkill();
        }
    }
}
