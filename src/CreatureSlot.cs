/*
 * Holds the level and stat bonuses of one creature upgrade slot and announces changes through
 * events that creatures and UI subscribe to. Stats added through AddStat are applied to the slot's
 * own counters when UpdateStat recognises their type and are passed to GlobalStatSystem otherwise.
 * The Final values read by Creature are public fields set outside this class. Skin data is looked
 * up lazily from the base setting, and only the level is saved and loaded as JSON.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Evmevan;

public class CreatureSlot : ISaveGameDataHandler
{
    public event Action<CreatureSlot> OnLocked;
    public event Action<CreatureSlot> OnUnlocked;
    public event Action<CreatureSlot> OnStatsRecalculated;
    /// <summary>
    /// Raised only by TriggerCreatureChanged; CreatureSkinController reapplies the skin on it.
    /// </summary>
    public event Action<CreatureSlot> OnCreatureChanged;
    public event Action<CreatureSlot> OnStatsChanged;
    public event Action<CreatureSlot> OnUpgraded;

    public UpgradeSystem.CreatureUpgradeType CreatureType { get; set; }

    public ObscuredInt Level { get; protected set; }

    /// <summary>
    /// The counters from here to Thorn accumulate signed Stat amounts: AddStat adds them,
    /// RemoveStat subtracts them, and Reset zeroes them.
    /// </summary>
    public int DamageIncrease;

    public int CriticalChanceIncrease;

    public int CriticalDamageIncrease;

    public int DodgeChanceIncrease;

    public int SpeedIncrease;

    public int DamageVsBoss;

    public int SkillDamageIncrease;

    public int SkillSpeedIncrease;

    public int SelfDestruct;

    public int Thorn;

    /// <summary>
    /// The Final fields are never written in this class; Creature reads them when it moves, hits
    /// and is hit.
    /// </summary>
    public int FinalCriticalChance;

    public int FinalCriticalDamage;

    public int FinalDodgeChance;       

    public float FinalSpeed;

    public BigNumber FinalDamage = default(BigNumber);

    public BigNumber FinalCriticalExtraDamage = default(BigNumber);

    public int FinalDamageVsBoss;

    /// <summary>
    /// Most descriptive properties below read through BaseSetting, so it must be assigned before
    /// they are used.
    /// </summary>
    public virtual CreatureSlotBaseSetting BaseSetting { get; set; }

    public virtual bool UseAlternateDamageFormula
    {
        get
        {
            return false;
        }
    }

    public virtual bool UseAlternateCostFormula
    {
        get
        {
            return false;
        }
    }

    public virtual int Id
    {
        get
        {
            return BaseSetting.id;
        }
    }

    public virtual Creature.Family CreatureFamily
    {
        get
        {
            return BaseSetting.family;
        }
    }

    public string CreatureFamilyName
    {
        get
        {
            switch (CreatureFamily)
            {
                case global::Creature.Family.Krill:
                    return Language.Get("ui_text_family1");
                case global::Creature.Family.Crab:
                    return Language.Get("ui_text_family2");
                case global::Creature.Family.Lobster:
                    return Language.Get("ui_text_family3");
                default:
                    return string.Empty;
            }
        }
    }

    public string CreatureFamilyNameColored
    {
        get
        {
            switch (CreatureFamily)
            {
                case global::Creature.Family.Krill:
                    return string.Format(Language.Get("ui_textformat_family1_colored"), MonoSingleton<ColorSettingManager>.Instance.uiTextCrabFamily1Color.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode());
                case global::Creature.Family.Crab:
                    return string.Format(Language.Get("ui_textformat_family2_colored"), MonoSingleton<ColorSettingManager>.Instance.uiTextCrabFamily2Color.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode());
                case global::Creature.Family.Lobster:
                    return string.Format(Language.Get("ui_textformat_family3_colored"), MonoSingleton<ColorSettingManager>.Instance.uiTextCrabFamily3Color.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode());
                default:
                    return string.Empty;
            }
        }
    }

    public virtual CreatureData CreatureData
    {
        get
        {
            return BaseSetting.creatureData;
        }
    }

    public virtual string CreatureName
    {
        get
        {
            return this.CreatureData.name;
        }
    }

    public virtual string CreatureDescription
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual tk2dSpriteData CreatureThumbnailSprite
    {
        get
        {
            return this.CreatureData.upgradeThumbnail;
        }
    }

    public virtual GameObject Creature
    {
        get
        {
            return this.CreatureData.creature;
        }
    }

    public virtual string CreaturePrefabName
    {
        get
        {
            return this.Creature.name;
        }
    }

    public virtual double BaseDamage
    {
        get
        {
            return BaseSetting.baseDamage;
        }
    }

    public virtual float BaseSpeed
    {
        get
        {
            return BaseSetting.baseSpeed;
        }
    }

    public virtual int BaseCriticalChance
    {
        get
        {
            return BaseSetting.baseCriticalChance;
        }
    }

    public virtual int BaseCriticalDamage
    {
        get
        {
            return BaseSetting.baseCriticalDamage;
        }
    }      

    public virtual int BaseDodge
    {
        get
        {
            return BaseSetting.baseDodge;
        }
    }

    protected bool isLocked;
    public virtual bool IsLocked
    { 
        get
        {
            return isLocked;
        }
    }

    public virtual bool IsEnabled
    {
        get
        {
            return !IsLocked;
        }
    }

    public float FinalCriticalDamageMultiplier
    {
        get
        {
            // FinalCriticalDamage is a percentage. 150 gives 1.5, and anything under 100 clamps to
            // 1, so a critical hit never lowers damage.
            return Mathf.Max((float)FinalCriticalDamage / 100, 1);
        }
    }

    public float FinalDamageVsBossMultiplier
    {
        get
        {
            // FinalDamageVsBoss 20 gives 1.2; zero gives 1, which Creature treats as no bonus.
            return 1 + (float)FinalDamageVsBoss / 100;
        }
    }

    /// <summary>
    /// New slots start at level 0 and locked.
    /// </summary>
    public CreatureSlot()
    {
        Level = 0;

        isLocked = true;
    }

    /// <summary>
    /// The event fires only on an actual change, so repeated calls are silent.
    /// </summary>
    public virtual void Lock()
    {
        if (!isLocked)
        {
            isLocked = true;
            
            if (OnLocked != null)
            {
                OnLocked(this);
            }
        }
    }

    public virtual void Unlock()
    {
        if (isLocked)
        {
            isLocked = false;

            if (OnUnlocked != null)
            {
                OnUnlocked(this);
            }
        }
    }

    /// <summary>
    /// Fires OnUpgraded before OnStatsChanged; SetLevel fires only the latter.
    /// </summary>
    public virtual void Upgrade(int levels)
    {
        Level += levels;

        if (OnUpgraded != null)
        {
            OnUpgraded(this);
        }

        if (OnStatsChanged != null)
        {
            OnStatsChanged(this);
        }
    }

    public void SetLevel(int level)
    {
        Level = level;

        if (OnStatsChanged != null)
        {
            OnStatsChanged(this);
        }
    }

    public void TriggerCreatureChanged()
    {
        if (OnCreatureChanged != null)
        {
            OnCreatureChanged(this);
        }
    }

    public void TriggerStatsRecalculated()
    {
        if (OnStatsRecalculated != null)
        {
            OnStatsRecalculated(this);
        }
    }

    public void TriggerStatsChanged()
    {
        if (OnStatsChanged != null)
        {
            OnStatsChanged(this);
        }
    }

    /// <summary>
    /// Records the creature stats currently applied, so RemoveStat can tell slot stats from global
    /// ones.
    /// </summary>
    protected List<Stat> statList = new List<Stat>();

    /// <summary>
    /// An instance already in the list is ignored, which prevents double counting. A type
    /// UpdateStat does not recognise is forwarded to GlobalStatSystem and not recorded here.
    /// </summary>
    public virtual void AddStat(Stat stat)
    {
        if (statList.Contains(stat))
        {
            return;
        }

        bool isCreatureStat = true;

        isCreatureStat = UpdateStat(stat.type, stat.amount);
        
        if (isCreatureStat)
        {
            statList.Add(stat);

            if (OnStatsChanged != null)
            {
                OnStatsChanged(this);
            }
        }
        else
        {
            MonoSingleton<GlobalStatSystem>.Instance.AddStat(stat);
        }
    }

    /// <summary>
    /// Subtracts the amount that AddStat added, through UpdateStat with the sign flipped.
    /// </summary>
    public virtual void RemoveStat(Stat stat)
    {
        if (!statList.Contains(stat))
        {
            // It might be a global stat
            MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(stat);

            return;
        }

        bool isCreatureStat = true;

        isCreatureStat = UpdateStat(stat.type, -stat.amount);

        if (isCreatureStat)
        {
            statList.Remove(stat);

            if (OnStatsChanged != null)
            {
                OnStatsChanged(this);
            }
        }
        else
        {
            MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(stat);
        }
    }

	/// <summary>
	/// Returns false, changing nothing, for any type outside the creature stats listed, and callers
	/// use that to route the stat elsewhere.
	/// </summary>
	public virtual bool UpdateStat(Stat.Type type, int amount) {
		bool isCreatureStat = true;
        switch (type)
        {
            case Stat.Type.CreatureCriticalChanceIncrease:
                CriticalChanceIncrease += amount;
                break;
            case Stat.Type.CreatureCriticalDamageIncrease:
                CriticalDamageIncrease += amount;
                break;
            case Stat.Type.CreatureDamageIncrease:
                DamageIncrease += amount;
                break;
            case Stat.Type.CreatureDodgeChanceIncrease:
                DodgeChanceIncrease += amount;
                break;
            case Stat.Type.CreatureSpeedIncrease:
                SpeedIncrease += amount;
                break;
            case Stat.Type.CreatureDamageVsBoss:
                DamageVsBoss += amount;
                break;
            case Stat.Type.CreatureSkillDamageIncrease:
                SkillDamageIncrease += amount;
                break;
            case Stat.Type.CreatureSkillSpeedIncrease:
                SkillSpeedIncrease += amount;
                break;
            case Stat.Type.CreatureSelfDestruct:
                SelfDestruct += amount;
                break;
            case Stat.Type.CreatureThorn:
                Thorn += amount;
                break;
            default:
                isCreatureStat = false;
                break;
        }

        return isCreatureStat;
	}

    /// <summary>
    /// Restores the constructor state and clears every bonus counter and recorded stat, firing
    /// OnStatsChanged but not OnLocked. The Final fields are left as they were.
    /// </summary>
    public virtual void Reset()
    {
        Level = 0;
        this.isLocked = true;

        DamageIncrease = 0;
        CriticalChanceIncrease = 0;
        CriticalDamageIncrease = 0;
        DodgeChanceIncrease = 0;
        SpeedIncrease = 0;
        DamageVsBoss = 0;
        SkillDamageIncrease = 0;
        SkillSpeedIncrease = 0;
        SelfDestruct = 0;
        Thorn = 0;
        statList.Clear();

        if (OnStatsChanged != null)
        {
            OnStatsChanged(this);
        }
    }

    protected Dictionary<string, CreatureSkinData> skinDataDictionary;

    /// <summary>
    /// A null name returns null.
    /// </summary>
    public CreatureSkinData GetSkinData(string skinName)
    {
        if (skinName == null)
        {
            // for old players, they do not have this saved value, so setting it to null
            return null;
        }

        // The dictionary is built on first use. With an empty skin list it stays empty and the
        // build is retried on each call.
        if (skinDataDictionary == null || skinDataDictionary.Count == 0)
        {
            InitSkinDataDictionary();
        }

        if (skinDataDictionary.ContainsKey(skinName))
        {
            return skinDataDictionary[skinName];
        }

        return null;
    }

    // To be overridden if some creatures need a different dictionary
    protected virtual void InitSkinDataDictionary()
    {
        if (skinDataDictionary == null)
        {
            skinDataDictionary = new Dictionary<string, CreatureSkinData>();
        }

        if (skinDataDictionary.Count == 0)
        {
            // When two entries share a name, the first one in skinDataList wins.
            for (int i = 0; i < BaseSetting.skinDataList.Length; ++i)
            {
                if (!skinDataDictionary.ContainsKey(BaseSetting.skinDataList[i].name))
                {
                    skinDataDictionary.Add(BaseSetting.skinDataList[i].name, BaseSetting.skinDataList[i]);
                }
            }
        }
    }
    
    public virtual string SelectedSkin
    {
        get;
        protected set;
    }
			
	/// <summary>
	/// Only the level is saved; stat bonuses, lock state and selected skin are not part of this
	/// record.
	/// </summary>
	public virtual string GetSaveGameData() {
		return JsonConvert.SerializeObject(new CreatureSlotSaveData() { Lvl = Level }, Formatting.None);
	}

	public virtual void LoadSaveGameData(int versionNumber, string dataString) {
		var data = JsonConvert.DeserializeObject<CreatureSlotSaveData>(dataString);
		Level = data.Lvl;
	}
}
