/*
 * Pairs a stat type with an integer amount and turns it into player-facing text. The type's enum
 * name is joined to fixed prefixes to form language keys, so GetName and both description methods
 * depend on those keys existing. GetDescription fills the amount straight into the text,
 * optionally wrapped in colour codes, while GetDescriptionFormat returns a template that leaves
 * the amount and the colours to the caller. The copy constructor gives a separate Stat with the
 * same type and amount.
 */
using System;
using Evmevan;
using UnityEngine;

/// <summary>
/// One bonus grant: an amount for one stat type. GlobalStatSystem holds the grants it has applied.
/// </summary>
[Serializable]
public class Stat
{
    /// <summary>
    /// Each member's name becomes part of a language key, "statname_" plus the name for GetName and
    /// "stat_" plus the name for the descriptions, so renaming a member needs matching text
    /// entries.
    /// </summary>
    public enum Type
    {
        AllCreatureDamageIncrease,
        AllCreatureCriticalChanceIncrease,
        AllCreatureCriticalDamageIncrease,
        AllCreatureDodgeChanceIncrease,
        AllCreatureSpeedIncrease,
        AllCreatureDamageVsBoss,
        AllCreatureBadgesBonusDamageIncrease,
        AllCreatureCrystalFullSetDamageMultiplierIncrease,
        AllKrillDamageIncrease,
        AllKrillCriticalChanceIncrease,
        AllKrillCriticalDamageIncrease,
        AllKrillDodgeChanceIncrease,
        AllKrillSpeedIncrease,
        AllKrillSpecialDamageBySpeed,
        AllKrillSpecialCriticalDamageByQueen,
        AllKrillEvolutionBonusDamageIncrease,
        AllKrillCrystalBonusDamageIncrease,
        AllKrillCrystalSetDamageMultiplierIncrease,
        AllCrabDamageIncrease,
        AllCrabCriticalChanceIncrease,
        AllCrabCriticalDamageIncrease,
        AllCrabDodgeChanceIncrease,
        AllCrabSpeedIncrease,
        AllCrabSpecialSelfDestruct,
        AllCrabSpecialGoldDrop,
        AllCrabEvolutionBonusDamageIncrease,
        AllCrabCrystalBonusDamageIncrease,
        AllCrabCrystalSetDamageMultiplierIncrease,
        AllLobsterDamageIncrease,
        AllLobsterCriticalChanceIncrease,
        AllLobsterCriticalDamageIncrease,
        AllLobsterDodgeChanceIncrease,
        AllLobsterSpeedIncrease,
        AllLobsterSpecialThornDamage,
        AllLobsterSpecialBossDamage,
        AllLobsterEvolutionBonusDamageIncrease,
        AllLobsterCrystalBonusDamageIncrease,
        AllLobsterCrystalSetDamageMultiplierIncrease,
        GoldDropped,
        MonsterGoldBoost,
        ExtraPlayerCreature,
        ExtraAutoCreature,
        AllAutoCreatureDamageIncrease,
        AllAutoCreatureDamageVsBoss,
        ConstantDamageToMonster,
        AllAutoCreatureSkillDamageIncrease,
        AllCreatureSkillDamageIncrease,
        AllCreatureSkillSpeedIncrease,
        AllAutoCreatureSpawnSpeedIncrease,
        AllPlayerCreatureSkillDamageIncrease,
        AllPlayerCreatureBonusFromAutoDamage,
        AllAutoCreatureSkillSpeedIncrease,
        SkillNukeCooldownReduce,
        SkillAutoSpawnCooldownReduce,
        SkillCriticalCooldownReduce,
        SkillExtraAutoCooldownReduce,
        SkillExtraPlayerCooldownReduce,
        SkillGoldCooldownReduce,
        SkillAutoSpawnDurationIncrease,
        SkillCriticalDurationIncrease,
        SkillExtraAutoDurationIncrease,
        SkillExtraPlayerDurationIncrease,
        SkillGoldAmountIncrease,
        AllCreatureArtifactDamageIncrease,
        AllKrillArtifactDamageIncrease,
        AllCrabArtifactDamageIncrease,
        AllLobsterArtifactDamageIncrease,
        AllPlayerCreatureArtifactDamageIncrease,
        AllAutoCreatureArtifactDamageIncrease,
        BossMonsterGoldDroppedIncrease,
        NormalMonsterGoldDroppedIncrease,
        AllGoldReceivedIncrease,
        GoldenMonsterChanceIncrease,
        GoldenMonsterGoldDroppedIncrease,
        DoubleFairyChanceIncrease,
        FairyIntervalReduce,
        RelicsDroppedIncrease,
        ProgressDistanceReduced,
        UpgradeCostReduce,
        PrestigeStartProgress,
        BossHealthReduce,
        BossTimerSpeedReduce,
        BossTimeIncrease,
        BubbleShieldOn,
        AutoBubbleShieldOn,
        AllAutoCreatureCriticalExtraDamage,
        SpawnedPlayerCreatureSpeedIncrease,
        AllAmethystSkillTreeDamageIncrease,
        AllEmeraldSkillTreeDamageIncrease,
        AllGarnetSkillTreeDamageIncrease,
        AllCreatureSkillTreeDamageIncrease,
        SkillTreeGoldDropIncrease,
        SkillTreeIdleGoldIncrease,
        EvolveRelicIncrease,
        PrestigeRelicByArtifactCount,
        ArtifactSetRelicIncrease,
        CrystalDamageIncrease,
        ArtifactDamageIncrease,
        FairySkillDurationIncrease,
        BossDropPearlChance,
        MonsterDeathSpeedBoost,
        SkillNukeEnhance,
        SkillAutoSpawnEnhance,
        SkillCriticalEnhance,
        SkillExtraAutoEnhance,
        SkillExtraPlayerEnhance,
        SkillGoldEnhance,
        GoldenBossMonsterChance,
        ExplodingFairy,
        TreasureBlueFairy,
        PlayerUniqueCreature,
        AutoUniqueCreature,
        SpikyVines,
        AmethystSpecialSkillSpawnOnTap,
        EmeraldSpecialSkillGoldOnCritical,
        GarnetSpecialSkillDamageOnDodge,
        EvolutionGildLevels,
        SpecialCreatureSkillTreeDamageIncrease,
        CustomCreatureDamageIncrease,
        CustomCreatureCriticalChanceIncrease,
        CustomCreatureCriticalDamageIncrease,
        CustomCreatureDodgeChanceIncrease,
        CustomCreatureSpeedIncrease,
        CoopEXPMultiplier,
        CoopAllyEXPMultiplier,
        CustomCreatureSkillDamageIncrease,
        CustomCreatureSkillSpeedIncrease,
        ExtraCustomCreature,
        CustomCreatureBubbleShield,
        CustomCreatureDodgeDamage,
        CustomCreatureBoost,
        AllyCustomCreatureDamageIncrease,
        CustomCreatureDamageVsBoss,
        CustomCreatureAutoSpawn,
        ContributionExpRewardIncrease,
        BodyPartsAllCreatureDamageIncrease,
        LegPartsAllCreatureDamageIncrease,
        LClawPartsAllCreatureDamageIncrease,
        RClawPartsAllCreatureDamageIncrease,
        TapperCrabDurationIncrease,
        EvmevanCrabSpawnSpeedIncrease,
        CoopTimerAndCostReduction,
        IdleAutoAdvanceProgress,
        PearlDropsFromFairies,
        GoldenRayGoldBoost,
        SkillActiveCreatureDamageBuff,
        ActivatedSkillCount,
        KingMountSkillCooldownReduce,
        KingMountSkillDurationIncrease,
        KingMountDamageIncrease,
        KingMountLaserCount,
        KingMountCreature,
        AllCreatureMonthlySkillDamageIncrease,
        AllAmethystMonthlySkillDamageIncrease,
        AllEmeraldMonthlySkillDamageIncrease,
        AllGarnetMonthlySkillDamageIncrease,
        MonthlySkillGoldDroppedIncrease,
        MidasBonus,
        TournamentLeap,
        TournamentMastery,
        SkillActiveDurationUp,
        SkillActiveGoldUp,
        LimitedBossPearlChance,
        HonorBonus,
        EcdysisDnaBonus,
        MemoryAllCreatureDmgUp,
        MemoryGoldDropUp,
        Tournament,
        SuperEcdysisDnaBonus,
        MonthlySkillCrystalDamageIncrease,
        MonthlySkillExtraFairyChance,
        AbysswyrmExtraChance,
        CreatureCriticalChanceIncrease,
        CreatureCriticalDamageIncrease,
        CreatureDamageIncrease,
        CreatureDodgeChanceIncrease,
        CreatureSpeedIncrease,
        CreatureDamageVsBoss,
        CreatureSkillDamageIncrease,
        CreatureSkillSpeedIncrease,
        CreatureSelfDestruct,
        /// <summary>
        /// Unity stores serialized enum fields, such as type here and statType in the skill
        /// settings, by their integer value. A member inserted above existing ones, or a
        /// reordering, shifts what saved assets point to; appending after this last member keeps
        /// them.
        /// </summary>
        CreatureThorn
    }

    /// <summary>
    /// Both fields are public and serialized with the class, so asset or inspector data fills them
    /// without going through the constructors.
    /// </summary>
    public Type type;
    public int amount;

    /// <summary>
    /// The amount is not checked; zero or negative values are stored as given.
    /// </summary>
    public Stat(Type type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }

    /// <summary>
    /// Both fields are value types, so changing the copy's type or amount leaves the source
    /// untouched.
    /// </summary>
    public Stat(Stat stat) : this(stat.type, stat.amount)
    {
    }

    /// <summary>The stat's name, in the player's words.</summary>
    public string GetName()
    {
        // Converting the enum to a string gives the member's name, for example
        // "statname_GoldDropped" for GoldDropped.
        return Language.Get("statname_" + type);
    }

    /// <summary>What a bonus of that type does, with {0} for its amount between the colour codes {1} and {2}.</summary>
    public static string GetDescriptionFormat(Type type)
    {
        // Moving {0} between {1} and {2} lets the caller supply the amount and both colour codes
        // in one string.Format call. A text "Gold +{0}%" becomes "Gold +{1}{0}{2}%", and
        // formatting it with 25, the open code and the close code wraps just the 25. Replace
        // changes every {0} in the text.
        return Language.Get("stat_" + type).Replace("{0}", "{1}{0}{2}");
    }

    /// <summary>What the bonus does, in the player's words; colored shows the amount in the highlight colour.</summary>
    public string GetDescription(bool colored)
    {
        // The amount is preceded by the highlight colour's code and followed by white's, so text
        // after the amount shows in white rather than in any colour set before it. With colored
        // false, the amount is its plain decimal text, such as 25.
        string amountText = colored ? MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode() + amount + Color.white.ToTk2dTextColorCode() : amount.ToString();
        // Only argument {0} is supplied, so a language text holding {1} or higher makes
        // string.Format throw a FormatException.
        return string.Format(Language.Get("stat_" + type), amountText);
    }
}
