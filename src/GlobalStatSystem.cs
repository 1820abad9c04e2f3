/*
 * Keeps one running integer total per stat type, each the game-wide sum of the bonuses granted for
 * that type, and records which grant objects are counted in those totals. AddStat and RemoveStat
 * first check the list of recorded grants, so a grant is counted at most once and only a counted
 * grant can be subtracted. Both then go through UpdateStat, whose switch maps a Stat.Type to its
 * field and adds the signed amount. A grant is recorded or dropped, and OnStatsChanged raised,
 * only when UpdateStat recognizes its type. PrestigeReset zeroes a fixed set of totals and drops
 * the matching grants, leaving the other totals and their grants in place so later removals still
 * balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

//A global Stat System that holds the stats for each in-game currency
public class GlobalStatSystem : MonoSingleton<GlobalStatSystem>
{
    #region All Stats

    //Krill Stats
    public int AllCreatureDamageIncrease;
    public int AllCreatureCriticalChanceIncrease;
    public int AllCreatureCriticalDamageIncrease;
    public int AllCreatureDodgeChanceIncrease;
    public int AllCreatureSpeedIncrease;
    public int AllCreatureDamageVsBoss;
    public int AllCreatureBadgesBonusDamageIncrease;
    public int AllCreatureCrystalFullSetDamageMultiplierIncrease;

    /// <summary>
    /// The krill totals each have their own case in UpdateStat and are zeroed by PrestigeReset, the
    /// same as the all-creature totals above.
    /// </summary>
    public int AllKrillDamageIncrease;
    public int AllKrillCriticalChanceIncrease;
    public int AllKrillCriticalDamageIncrease;
    public int AllKrillDodgeChanceIncrease;
    public int AllKrillSpeedIncrease;
    public int AllKrillSpecialDamageBySpeed;
    public int AllKrillSpecialCriticalDamageByQueen;
    public int AllKrillEvolutionBonusDamageIncrease;
    public int AllKrillCrystalBonusDamageIncrease;
    public int AllKrillCrystalSetDamageMultiplierIncrease;

    //Crab Stats
    public int AllCrabDamageIncrease;
    public int AllCrabCriticalChanceIncrease;
    public int AllCrabCriticalDamageIncrease;
    public int AllCrabDodgeChanceIncrease;
    public int AllCrabSpeedIncrease;
    public int AllCrabSpecialSelfDestruct;
    /// <summary>
    /// Written by the case for Stat.Type.AllCrabSpecialGoldDrop, not by a type carrying this
    /// field's full name, so search for that enum member to find where this total is granted.
    /// </summary>
    public int AllCrabSpecialGoldDropOnDeath;
    public int AllCrabEvolutionBonusDamageIncrease;
    public int AllCrabCrystalBonusDamageIncrease;
    public int AllCrabCrystalSetDamageMultiplierIncrease;

    //Lobster Stats
    public int AllLobsterDamageIncrease;
    public int AllLobsterCriticalChanceIncrease;
    public int AllLobsterCriticalDamageIncrease;
    public int AllLobsterDodgeChanceIncrease;
    public int AllLobsterSpeedIncrease;
    public int AllLobsterSpecialThornDamage;
    public int AllLobsterSpecialBossDamage;
    public int AllLobsterEvolutionBonusDamageIncrease;
    public int AllLobsterCrystalBonusDamageIncrease;
    public int AllLobsterCrystalSetDamageMultiplierIncrease;


    /// <summary>
    /// GoldDropped is zeroed on prestige, but MonsterGoldBoost on the next line is not.
    /// </summary>
    public int GoldDropped;
    /// <summary>
    /// PrestigeReset never assigns this total, and its list filter spares grants of this type by
    /// name, so both the total and its grants carry over a prestige.
    /// </summary>
    public int MonsterGoldBoost;

    /// <summary>
    /// These counts are summed like every other total, so two grants of 1 give 2. PrestigeReset
    /// sets both back to 0.
    /// </summary>
    public int ExtraPlayerCreature;
    public int ExtraAutoCreature;

    public int ConstantDamageToMonster;

    /// <summary>
    /// The auto-creature damage and spawn totals are zeroed by PrestigeReset along with their
    /// grants.
    /// </summary>
    public int AllAutoCreatureDamageIncrease;
    public int AllAutoCreatureDamageVsBoss;
    public int AllAutoCreatureSpawnSpeedIncrease;

    /// <summary>
    /// The skill damage and skill speed totals in these two groups are reset on prestige.
    /// </summary>
    public int AllCreatureSkillDamageIncrease;
    public int AllPlayerCreatureSkillDamageIncrease;
    public int AllAutoCreatureSkillDamageIncrease;

    public int AllCreatureSkillSpeedIncrease;
    public int AllPlayerCreatureBonusFromAutoDamage;
    public int AllAutoCreatureSkillSpeedIncrease;

    /// <summary>
    /// Each skill gets its own cooldown total, fed by a matching Stat.Type case. All of them are
    /// zeroed by PrestigeReset.
    /// </summary>
    public int SkillNukeCooldownReduce;
    public int SkillAutoSpawnCooldownReduce;
    public int SkillCriticalCooldownReduce;
    public int SkillExtraAutoCooldownReduce;
    public int SkillExtraPlayerCooldownReduce;
    public int SkillGoldCooldownReduce;

    /// <summary>
    /// The duration totals, and the gold amount total below them, are zeroed on prestige like the
    /// cooldown group.
    /// </summary>
    public int SkillAutoSpawnDurationIncrease;
    public int SkillCriticalDurationIncrease;
    public int SkillExtraAutoDurationIncrease;
    public int SkillExtraPlayerDurationIncrease;

    public int SkillGoldAmountIncrease;

    /// <summary>
    /// The artifact damage totals, including the three marked as unused, still have cases in
    /// UpdateStat and are zeroed by PrestigeReset.
    /// </summary>
    public int AllCreatureArtifactDamageIncrease;
    public int AllKrillArtifactDamageIncrease;     //NOT USED
    public int AllCrabArtifactDamageIncrease;      //NOt USED
    public int AllLobsterArtifactDamageIncrease;   //NOt USED
    public int AllPlayerCreatureArtifactDamageIncrease;
    public int AllAutoCreatureArtifactDamageIncrease;

    /// <summary>
    /// The gold and golden-monster totals in these groups are zeroed on prestige.
    /// </summary>
    public int BossMonsterGoldDroppedIncrease;
    public int NormalMonsterGoldDroppedIncrease;
    public int AllGoldReceivedIncrease;

    public int GoldenMonsterChanceIncrease;
    public int GoldenMonsterGoldDroppedIncrease;

    /// <summary>
    /// PrestigeReset zeroes DoubleFairyChanceIncrease and FairyIntervalReduce but not
    /// BugIntervalReduce.
    /// </summary>
    public int DoubleFairyChanceIncrease;
    public int FairyIntervalReduce;
    /// <summary>
    /// Neither UpdateStat nor PrestigeReset assigns this field.
    /// </summary>
    public int BugIntervalReduce;

    public int RelicsDroppedIncrease;
    public int ProgressDistanceReduced;

    /// <summary>
    /// Changing this total through UpdateStat raises OnUpgradeCostReduceChanged as well as the
    /// usual OnStatsChanged; no other total raises an extra event. PrestigeReset sets it to 0
    /// without raising either event.
    /// </summary>
    public int UpgradeCostReduce;
    /// <summary>
    /// Zeroed by PrestigeReset along with the boss totals below.
    /// </summary>
    public int PrestigeStartProgress;

    public int BossHealthReduce;
    public int BossTimerSpeedReduce;
    public int BossTimeIncrease;

    /// <summary>
    /// Kept as a summed int like the rest, so two grants of 1 give 2, and removing one of them
    /// leaves 1 rather than 0.
    /// </summary>
    public int BubbleShieldOn;
    public int AutoBubbleShieldOn;  //Under Boss Skills
    public int AllAutoCreatureCriticalExtraDamage;
    public int SpawnedPlayerCreatureSpeedIncrease;


    /// <summary>
    /// The skill-tree totals in these groups, together with the relic, crystal and artifact totals
    /// below them, are zeroed on prestige.
    /// </summary>
    public int AllAmethystSkillTreeDamageIncrease;
    public int AllEmeraldSkillTreeDamageIncrease;
    public int AllGarnetSkillTreeDamageIncrease;
    public int AllCreatureSkillTreeDamageIncrease;

    public int SkillTreeGoldDropIncrease;
    public int SkillTreeIdleGoldIncrease;

    public int EvolveRelicIncrease;
    public int PrestigeRelicByArtifactCount;
    public int ArtifactSetRelicIncrease;

    public int CrystalDamageIncrease;
    public int ArtifactDamageIncrease;

    /// <summary>
    /// Every total in this block is zeroed by PrestigeReset except KingMountCreature.
    /// </summary>
    public int FairySkillDurationIncrease;
    public int BossDropPearlChance;
    public int MonsterDeathSpeedBoost;
    public int SkillNukeEnhance;
    public int SkillAutoSpawnEnhance;
    public int SkillCriticalEnhance;
    public int SkillExtraAutoEnhance;
    public int SkillExtraPlayerEnhance;
    public int SkillGoldEnhance;
    public int GoldenBossMonsterChance;
    public int ExplodingFairy;
    public int TreasureBlueFairy;
    public int PlayerUniqueCreature;
    public int AutoUniqueCreature;
    /// <summary>
    /// Declared among the totals that prestige zeroes, but PrestigeReset does not assign it, so it
    /// keeps its value across a prestige. Its case in UpdateStat sits with the other King Mount
    /// types.
    /// </summary>
    public int KingMountCreature;

    /// <summary>
    /// These special-skill totals, and the two on the lines after them, are the last ones that
    /// PrestigeReset zeroes in declaration order.
    /// </summary>
    public int SpikyVines;
    public int AmethystSpecialSkillSpawnOnTap;
    public int EmeraldSpecialSkillGoldOnCritical;
    public int GarnetSpecialSkillDamageOnDodge;

    public int EvolutionGildLevels;
    public int SpecialCreatureSkillTreeDamageIncrease;

    /// <summary>
    /// From here to the end of the list, PrestigeReset assigns none of these totals except
    /// ActivatedSkillCount. Its list filter likewise keeps grants whose types are ordered at or
    /// after CustomCreatureDamageIncrease, so totals and grants stay matched through a prestige.
    /// </summary>
    public int CustomCreatureDamageIncrease;
    public int CustomCreatureCriticalChanceIncrease;
    public int CustomCreatureCriticalDamageIncrease;
    public int CustomCreatureDodgeChanceIncrease;
    public int CustomCreatureSpeedIncrease;
    /// <summary>
    /// The co-op multipliers are summed ints like the other totals and are not reset on prestige.
    /// </summary>
    public int CoopEXPMultiplier;
    public int CoopAllyEXPMultiplier;
    public int CustomCreatureSkillDamageIncrease;
    public int CustomCreatureSkillSpeedIncrease;
    public int ExtraCustomCreature;
    public int CustomCreatureBubbleShield;
    public int CustomCreatureDodgeDamage;
    public int CustomCreatureBoost;
    public int AllyCustomCreatureDamageIncrease;
    public int CustomCreatureDamageVsBoss;
    public int CustomCreatureAutoSpawn;
    public int ContributionExpRewardIncrease;

    /// <summary>
    /// These four body-part totals are kept through prestige, as the note in PrestigeReset states.
    /// </summary>
    public int BodyPartsAllCreatureDamageIncrease;
    public int LegPartsAllCreatureDamageIncrease;
    public int LClawPartsAllCreatureDamageIncrease;
    public int RClawPartsAllCreatureDamageIncrease;

    public int TapperCrabDurationIncrease;
    public int EvmevanCrabSpawnSpeedIncrease;

    public int CoopTimerAndCostReduction;

    /// <summary>
    /// The idle, pearl and golden-ray totals are not touched by PrestigeReset.
    /// </summary>
    public int IdleAutoAdvanceProgress;
    public int PearlDropsFromFairies;
    public int GoldenRayGoldBoost;

    /// <summary>
    /// Not reset on prestige, even though ActivatedSkillCount on the next line is.
    /// </summary>
    public int SkillActiveCreatureDamageBuff;
    /// <summary>
    /// The only total in this later block that PrestigeReset zeroes. Its grants are dropped by the
    /// explicit check in the filter, so no recorded grant is left to subtract from the zeroed
    /// value.
    /// </summary>
    public int ActivatedSkillCount;

    /// <summary>
    /// The King Mount totals keep their values across prestige.
    /// </summary>
    public int KingMountSkillCooldownReduce;
    public int KingMountSkillDurationIncrease;
    public int KingMountDamageIncrease;
    /// <summary>
    /// Written by the case for Stat.Type.KingMountLaserCount, not by a type named like this field.
    /// </summary>
    public int KingMountLaserIncrease;

    /// <summary>
    /// The monthly-skill totals are kept across prestige along with their grants.
    /// </summary>
    public int AllCreatureMonthlySkillDamageIncrease;
    public int AllAmethystMonthlySkillDamageIncrease;
    public int AllEmeraldMonthlySkillDamageIncrease;
    public int AllGarnetMonthlySkillDamageIncrease;
    public int MonthlySkillGoldDroppedIncrease;

    /// <summary>
    /// The tournament and pearl-chance totals are summed per grant like the rest and are not reset.
    /// </summary>
    public int TournamentLeap;
    public int TournamentMastery;
    public int LimitedBossPearlChance;

    /// <summary>
    /// Each of these bonuses has its own case in UpdateStat, and PrestigeReset leaves all of them
    /// as they are.
    /// </summary>
    public int EcdysisDnaBonus;
    public int SuperEcdysisDnaBonus;
    public int HonorBonus;
    public int MidasBonus;
    /// <summary>
    /// Written by Stat.Type.SkillActiveDurationUp, not by a type named like this field.
    /// </summary>
    public int SkillDurationUp;
    public int SkillActiveGoldUp;

    /// <summary>
    /// The memory, monthly crystal, fairy and abysswyrm totals are kept across prestige.
    /// </summary>
    public int MemoryAllCreatureDmgUp;
    public int MemoryGoldDropUp;
    public int MonthlySkillCrystalDamageIncrease;
    public int MonthlySkillExtraFairyChance;
    public int AbysswyrmExtraChance;
    public int Tournament;        //NOT USED
    #endregion

    /// <summary>
    /// Holds the grants currently counted in the totals. AddStat appends a grant only after
    /// UpdateStat has applied it, and RemoveStat deletes one only after subtracting it, so outside
    /// PrestigeReset a listed grant is one whose amount is in its field. The fields are public, so
    /// code that assigns them directly bypasses this list and both events.
    /// </summary>
    List<Stat> statList = new List<Stat>();
    /// <summary>
    /// Raised once for each AddStat or RemoveStat that changes a total, with the grant's type,
    /// after both the field and statList are updated. It is not raised for ignored duplicates, for
    /// grants that are absent, for unrecognized types, or by PrestigeReset.
    /// </summary>
    public event Action<Stat.Type> OnStatsChanged;
    /// <summary>
    /// Raised from inside UpdateStat whenever an UpgradeCostReduce amount is applied, which happens
    /// before AddStat or RemoveStat has changed statList and before OnStatsChanged fires.
    /// </summary>
    public event Action OnUpgradeCostReduceChanged;

    /// <summary>
    /// Applies a grant once. For a grant of type AllCrabDamageIncrease with amount 25 and the total
    /// at 10, the total becomes 35, the grant is recorded and OnStatsChanged(AllCrabDamageIncrease)
    /// is raised. A negative amount lowers the total, and removing that grant later raises it back.
    /// </summary>
    public virtual void AddStat(Stat stat)
    {
        // Duplicates are judged by List.Contains using Stat's own equality, so adding the same
        // grant a second time leaves the total counting it only once.
        if (statList.Contains(stat))
        {
            return;
        }

        // The amount goes into the field before anything is recorded. An unrecognized type returns
        // false and changes nothing, so a later RemoveStat of that grant returns early.
        bool doEditStat = UpdateStat(stat.type, stat.amount);

        if (doEditStat)
        {
            // Recording only after a successful update keeps statList and the totals in step: a
            // grant in the list is one whose amount has been added.
            statList.Add(stat);
            // Handlers run after the list update, so they see both the new total and the grant in
            // statList.
            if (OnStatsChanged != null)
                OnStatsChanged(stat.type);
        }
        return;
    }

    /// <summary>
    /// Undoes a recorded grant by applying its negated amount. With the total at 35 and a grant of
    /// 25 recorded, removal leaves 10 and raises OnStatsChanged with that grant's type.
    /// </summary>
    public virtual void RemoveStat(Stat stat)
    {
        // A grant that was never added, was already removed, or was dropped by PrestigeReset
        // returns here. This way its amount is never subtracted twice or taken from a total that
        // has already been zeroed.
        if (!statList.Contains(stat))
        {
            return;
        }

        // Subtracts the grant's current amount, so the total returns to its earlier value only if
        // that amount is the same as when the grant was added.
        bool doEditStat = UpdateStat(stat.type, -stat.amount);
        if (doEditStat)
        {
            // The grant is removed only when UpdateStat recognized the type, which matches
            // AddStat, where such a grant could not have been recorded.
            statList.Remove(stat);
            if (OnStatsChanged != null)
                OnStatsChanged(stat.type);
        }
        return;
    }

    /// <summary>
    /// Maps a type to its field and adds the signed amount. It returns false only through the
    /// default case, so callers know whether the type is tracked here. Being protected and virtual,
    /// it lets a subclass handle further types; AddStat and RemoveStat record or remove the grant
    /// only when it returns true.
    /// </summary>
    protected virtual bool UpdateStat(Stat.Type type, int amount)
    {
        bool doEditStat = true;
        
        // Each named case adds to one field and breaks. A type with no case falls to default,
        // leaves every field unchanged, and makes the caller skip both recording and the event.
        switch (type)
        {
            // In the all-creature cases, each type feeds the field of the same name.
            case Stat.Type.AllCreatureDamageIncrease:
                AllCreatureDamageIncrease += amount;
                break;
            case Stat.Type.AllCreatureCriticalChanceIncrease:
                AllCreatureCriticalChanceIncrease += amount;
                break;
            case Stat.Type.AllCreatureCriticalDamageIncrease:
                AllCreatureCriticalDamageIncrease += amount;
                break;
            case Stat.Type.AllCreatureDodgeChanceIncrease:
                AllCreatureDodgeChanceIncrease += amount;
                break;
            case Stat.Type.AllCreatureSpeedIncrease:
                AllCreatureSpeedIncrease += amount;
                break;
            case Stat.Type.AllCreatureDamageVsBoss:
                AllCreatureDamageVsBoss += amount;
                break;
            case Stat.Type.AllCreatureBadgesBonusDamageIncrease:
                AllCreatureBadgesBonusDamageIncrease += amount;
                break;
            case Stat.Type.AllCreatureCrystalFullSetDamageMultiplierIncrease:
                AllCreatureCrystalFullSetDamageMultiplierIncrease += amount;
                break;

            // The krill cases feed the krill totals one to one.
            case Stat.Type.AllKrillDamageIncrease:
                AllKrillDamageIncrease += amount;
                break;
            case Stat.Type.AllKrillCriticalChanceIncrease:
                AllKrillCriticalChanceIncrease += amount;
                break;
            case Stat.Type.AllKrillCriticalDamageIncrease:
                AllKrillCriticalDamageIncrease += amount;
                break;
            case Stat.Type.AllKrillDodgeChanceIncrease:
                AllKrillDodgeChanceIncrease += amount;
                break;
            case Stat.Type.AllKrillSpeedIncrease:
                AllKrillSpeedIncrease += amount;
                break;
            case Stat.Type.AllKrillSpecialDamageBySpeed:
                AllKrillSpecialDamageBySpeed += amount;
                break;
            case Stat.Type.AllKrillSpecialCriticalDamageByQueen:
                AllKrillSpecialCriticalDamageByQueen += amount;
                break;
            case Stat.Type.AllKrillEvolutionBonusDamageIncrease:
                AllKrillEvolutionBonusDamageIncrease += amount;
                break;
            case Stat.Type.AllKrillCrystalBonusDamageIncrease:
                AllKrillCrystalBonusDamageIncrease += amount;
                break;
            case Stat.Type.AllKrillCrystalSetDamageMultiplierIncrease:
                AllKrillCrystalSetDamageMultiplierIncrease += amount;
                break;

            // The crab cases are one to one except the gold-drop case, which uses a shorter enum
            // name.
            case Stat.Type.AllCrabDamageIncrease:
                AllCrabDamageIncrease += amount;
                break;
            case Stat.Type.AllCrabCriticalChanceIncrease:
                AllCrabCriticalChanceIncrease += amount;
                break;
            case Stat.Type.AllCrabCriticalDamageIncrease:
                AllCrabCriticalDamageIncrease += amount;
                break;
            case Stat.Type.AllCrabDodgeChanceIncrease:
                AllCrabDodgeChanceIncrease += amount;
                break;
            case Stat.Type.AllCrabSpeedIncrease:
                AllCrabSpeedIncrease += amount;
                break;
            case Stat.Type.AllCrabSpecialSelfDestruct:
                AllCrabSpecialSelfDestruct += amount;
                break;
            // This enum member's name differs from the field it feeds,
            // AllCrabSpecialGoldDropOnDeath.
            case Stat.Type.AllCrabSpecialGoldDrop:
                AllCrabSpecialGoldDropOnDeath += amount;
                break;
            case Stat.Type.AllCrabEvolutionBonusDamageIncrease:
                AllCrabEvolutionBonusDamageIncrease += amount;
                break;
            case Stat.Type.AllCrabCrystalBonusDamageIncrease:
                AllCrabCrystalBonusDamageIncrease += amount;
                break;
            case Stat.Type.AllCrabCrystalSetDamageMultiplierIncrease:
                AllCrabCrystalSetDamageMultiplierIncrease += amount;
                break;

            // The lobster cases each feed the field of the same name.
            case Stat.Type.AllLobsterDamageIncrease:
                AllLobsterDamageIncrease += amount;
                break;
            case Stat.Type.AllLobsterCriticalChanceIncrease:
                AllLobsterCriticalChanceIncrease += amount;
                break;
            case Stat.Type.AllLobsterCriticalDamageIncrease:
                AllLobsterCriticalDamageIncrease += amount;
                break;
            case Stat.Type.AllLobsterDodgeChanceIncrease:
                AllLobsterDodgeChanceIncrease += amount;
                break;
            case Stat.Type.AllLobsterSpeedIncrease:
                AllLobsterSpeedIncrease += amount;
                break;
            case Stat.Type.AllLobsterSpecialThornDamage:
                AllLobsterSpecialThornDamage += amount;
                break;
            case Stat.Type.AllLobsterSpecialBossDamage:
                AllLobsterSpecialBossDamage += amount;
                break;
            case Stat.Type.AllLobsterEvolutionBonusDamageIncrease:
                AllLobsterEvolutionBonusDamageIncrease += amount;
                break;
            case Stat.Type.AllLobsterCrystalBonusDamageIncrease:
                AllLobsterCrystalBonusDamageIncrease += amount;
                break;
            case Stat.Type.AllLobsterCrystalSetDamageMultiplierIncrease:
                AllLobsterCrystalSetDamageMultiplierIncrease += amount;
                break;


            // MonsterGoldBoost is handled here like any other type; only PrestigeReset treats it
            // specially.
            case Stat.Type.GoldDropped:
                GoldDropped += amount;
                break;
            case Stat.Type.MonsterGoldBoost:
                MonsterGoldBoost += amount;
                break;


            case Stat.Type.ExtraPlayerCreature:
                ExtraPlayerCreature += amount;
                break;
            case Stat.Type.ExtraAutoCreature:
                ExtraAutoCreature += amount;
                break;

            case Stat.Type.AllAutoCreatureDamageIncrease:
                AllAutoCreatureDamageIncrease += amount;
                break;
            case Stat.Type.AllAutoCreatureDamageVsBoss:
                AllAutoCreatureDamageVsBoss += amount;
                break;
            case Stat.Type.ConstantDamageToMonster:
                ConstantDamageToMonster += amount;
                break;

            case Stat.Type.AllAutoCreatureSkillDamageIncrease:
                AllAutoCreatureSkillDamageIncrease += amount;
                break;
            case Stat.Type.AllCreatureSkillDamageIncrease:
                AllCreatureSkillDamageIncrease += amount;
                break;
            case Stat.Type.AllCreatureSkillSpeedIncrease:
                AllCreatureSkillSpeedIncrease += amount;
                break;
            case Stat.Type.AllAutoCreatureSpawnSpeedIncrease:
                AllAutoCreatureSpawnSpeedIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureSkillDamageIncrease:
                AllPlayerCreatureSkillDamageIncrease += amount;
                break;
            case Stat.Type.AllPlayerCreatureBonusFromAutoDamage:
                AllPlayerCreatureBonusFromAutoDamage += amount;
                break;

            case Stat.Type.AllAutoCreatureSkillSpeedIncrease:
                AllAutoCreatureSkillSpeedIncrease += amount;
                break;

            // Each cooldown type adds to its own field; a negative amount lengthens the cooldown
            // total back.
            case Stat.Type.SkillNukeCooldownReduce:
                SkillNukeCooldownReduce += amount;
                break;
            case Stat.Type.SkillAutoSpawnCooldownReduce:
                SkillAutoSpawnCooldownReduce += amount;
                break;
            case Stat.Type.SkillCriticalCooldownReduce:
                SkillCriticalCooldownReduce += amount;
                break;
            case Stat.Type.SkillExtraAutoCooldownReduce:
                SkillExtraAutoCooldownReduce += amount;
                break;
            case Stat.Type.SkillExtraPlayerCooldownReduce:
                SkillExtraPlayerCooldownReduce += amount;
                break;
            case Stat.Type.SkillGoldCooldownReduce:
                SkillGoldCooldownReduce += amount;
                break;

            case Stat.Type.SkillAutoSpawnDurationIncrease:
                SkillAutoSpawnDurationIncrease += amount;
                break;
            case Stat.Type.SkillCriticalDurationIncrease:
                SkillCriticalDurationIncrease += amount;
                break;
            case Stat.Type.SkillExtraAutoDurationIncrease:
                SkillExtraAutoDurationIncrease += amount;
                break;
            case Stat.Type.SkillExtraPlayerDurationIncrease:
                SkillExtraPlayerDurationIncrease += amount;
                break;
            case Stat.Type.SkillGoldAmountIncrease:
                SkillGoldAmountIncrease += amount;
                break;

            // All six artifact damage types still add to their fields, including those marked as
            // unused in the field list.
            case Stat.Type.AllCreatureArtifactDamageIncrease:
                AllCreatureArtifactDamageIncrease += amount;
                break;
            case Stat.Type.AllKrillArtifactDamageIncrease:
                AllKrillArtifactDamageIncrease += amount;
                break;
            case Stat.Type.AllCrabArtifactDamageIncrease:
                AllCrabArtifactDamageIncrease += amount;
                break;
            case Stat.Type.AllLobsterArtifactDamageIncrease:
                AllLobsterArtifactDamageIncrease += amount;
                break;
            case Stat.Type.AllPlayerCreatureArtifactDamageIncrease:
                AllPlayerCreatureArtifactDamageIncrease += amount;
                break;
            case Stat.Type.AllAutoCreatureArtifactDamageIncrease:
                AllAutoCreatureArtifactDamageIncrease += amount;
                break;
            
            case Stat.Type.BossMonsterGoldDroppedIncrease:
                BossMonsterGoldDroppedIncrease += amount;
                break;
            case Stat.Type.NormalMonsterGoldDroppedIncrease:
                NormalMonsterGoldDroppedIncrease += amount;
                break;
            case Stat.Type.AllGoldReceivedIncrease:
                AllGoldReceivedIncrease += amount;
                break;
            
            case Stat.Type.GoldenMonsterChanceIncrease:
                GoldenMonsterChanceIncrease += amount;
                break;
            case Stat.Type.GoldenMonsterGoldDroppedIncrease:
                GoldenMonsterGoldDroppedIncrease += amount;
                break;

            case Stat.Type.DoubleFairyChanceIncrease:
                DoubleFairyChanceIncrease += amount;
                break;
            case Stat.Type.FairyIntervalReduce:
                FairyIntervalReduce += amount;
                break;

            case Stat.Type.RelicsDroppedIncrease:
                RelicsDroppedIncrease += amount;
                break;
            case Stat.Type.ProgressDistanceReduced:
                ProgressDistanceReduced += amount;
                break;

            // This is the only case with an effect beyond the addition.
            case Stat.Type.UpgradeCostReduce:
                UpgradeCostReduce += amount;
                // Raised here, before the caller changes statList, so a handler sees the new total
                // while the grant's place in the list has not yet changed.
                if (OnUpgradeCostReduceChanged != null)
                {
                    OnUpgradeCostReduceChanged();
                }
                break;
            case Stat.Type.PrestigeStartProgress:
                PrestigeStartProgress += amount;
                break;

            case Stat.Type.BossHealthReduce:
                BossHealthReduce += amount;
                break;
            case Stat.Type.BossTimerSpeedReduce:
                BossTimerSpeedReduce += amount;
                break;
            case Stat.Type.BossTimeIncrease:
                BossTimeIncrease += amount;
                break;

            case Stat.Type.BubbleShieldOn:
                BubbleShieldOn += amount;
                break;
            case Stat.Type.AutoBubbleShieldOn:
                AutoBubbleShieldOn += amount;
                break;
            case Stat.Type.AllAutoCreatureCriticalExtraDamage:
                AllAutoCreatureCriticalExtraDamage += amount;
                break;
            case Stat.Type.SpawnedPlayerCreatureSpeedIncrease:
                SpawnedPlayerCreatureSpeedIncrease += amount;
                break;

            case Stat.Type.AllAmethystSkillTreeDamageIncrease:
                AllAmethystSkillTreeDamageIncrease += amount;
                break;
            case Stat.Type.AllEmeraldSkillTreeDamageIncrease:
                AllEmeraldSkillTreeDamageIncrease += amount;
                break;
            case Stat.Type.AllGarnetSkillTreeDamageIncrease:
                AllGarnetSkillTreeDamageIncrease += amount;
                break;
            case Stat.Type.AllCreatureSkillTreeDamageIncrease:
                AllCreatureSkillTreeDamageIncrease += amount;
                break;

            case Stat.Type.SkillTreeGoldDropIncrease:
                SkillTreeGoldDropIncrease += amount;
                break;
            case Stat.Type.SkillTreeIdleGoldIncrease:
                SkillTreeIdleGoldIncrease += amount;
                break;

            case Stat.Type.EvolveRelicIncrease:
                EvolveRelicIncrease += amount;
                break;
            case Stat.Type.PrestigeRelicByArtifactCount:
                PrestigeRelicByArtifactCount += amount;
                break;
            case Stat.Type.ArtifactSetRelicIncrease:
                ArtifactSetRelicIncrease += amount;
                break;

            case Stat.Type.CrystalDamageIncrease:
                CrystalDamageIncrease += amount;
                break;
            case Stat.Type.ArtifactDamageIncrease:
                ArtifactDamageIncrease += amount;
                break;

            case Stat.Type.FairySkillDurationIncrease:
                FairySkillDurationIncrease += amount;
                break;
            case Stat.Type.BossDropPearlChance:
                BossDropPearlChance += amount;
                break;
            case Stat.Type.MonsterDeathSpeedBoost:
                MonsterDeathSpeedBoost += amount;
                break;
            case Stat.Type.SkillNukeEnhance:
                SkillNukeEnhance += amount;
                break;
            case Stat.Type.SkillAutoSpawnEnhance:
                SkillAutoSpawnEnhance += amount;
                break;
            case Stat.Type.SkillCriticalEnhance:
                SkillCriticalEnhance += amount;
                break;
            case Stat.Type.SkillExtraAutoEnhance:
                SkillExtraAutoEnhance += amount;
                break;
            case Stat.Type.SkillExtraPlayerEnhance:
                SkillExtraPlayerEnhance += amount;
                break;
            case Stat.Type.SkillGoldEnhance:
                SkillGoldEnhance += amount;
                break;
            case Stat.Type.GoldenBossMonsterChance:
                GoldenBossMonsterChance += amount;
                break;
            case Stat.Type.ExplodingFairy:
                ExplodingFairy += amount;
                break;
            case Stat.Type.TreasureBlueFairy:
                TreasureBlueFairy += amount;
                break;
            // Like the other cases, this adds the amount regardless of the field's note.
            case Stat.Type.PlayerUniqueCreature:
                PlayerUniqueCreature += amount;    //NOT USED
                break;
            case Stat.Type.AutoUniqueCreature:
                AutoUniqueCreature += amount;      //NOT USED
                break;

            case Stat.Type.SpikyVines:
                SpikyVines += amount;
                break;
            case Stat.Type.AmethystSpecialSkillSpawnOnTap:
                AmethystSpecialSkillSpawnOnTap += amount;
                break;
            case Stat.Type.EmeraldSpecialSkillGoldOnCritical:
                EmeraldSpecialSkillGoldOnCritical += amount;
                break;
            case Stat.Type.GarnetSpecialSkillDamageOnDodge:
                GarnetSpecialSkillDamageOnDodge += amount;
                break;
            case Stat.Type.EvolutionGildLevels:
                EvolutionGildLevels += amount;
                break;
            case Stat.Type.SpecialCreatureSkillTreeDamageIncrease:
                SpecialCreatureSkillTreeDamageIncrease += amount;
                break;

            // These custom-creature cases feed totals that PrestigeReset keeps, together with
            // their grants.
            case Stat.Type.CustomCreatureDamageIncrease:
                CustomCreatureDamageIncrease += amount;
                break;
            case Stat.Type.CustomCreatureCriticalChanceIncrease:
                CustomCreatureCriticalChanceIncrease += amount;
                break;
            case Stat.Type.CustomCreatureCriticalDamageIncrease:
                CustomCreatureCriticalDamageIncrease += amount;
                break;
            case Stat.Type.CustomCreatureDodgeChanceIncrease:
                CustomCreatureDodgeChanceIncrease += amount;
                break;
            case Stat.Type.CustomCreatureSpeedIncrease:
                CustomCreatureSpeedIncrease += amount;
                break;
            case Stat.Type.CoopEXPMultiplier:
                CoopEXPMultiplier += amount;
                break;
            case Stat.Type.CoopAllyEXPMultiplier:
                CoopAllyEXPMultiplier += amount;
                break;
            case Stat.Type.CustomCreatureSkillDamageIncrease:
                CustomCreatureSkillDamageIncrease += amount;
                break;
            case Stat.Type.CustomCreatureSkillSpeedIncrease:
                CustomCreatureSkillSpeedIncrease += amount;
                break;
            case Stat.Type.ExtraCustomCreature:
                ExtraCustomCreature += amount;          //NOT USED
                break;
            case Stat.Type.CustomCreatureBubbleShield:
                CustomCreatureBubbleShield += amount;   //NOT USED
                break;
            case Stat.Type.CustomCreatureDodgeDamage:
                CustomCreatureDodgeDamage += amount;    //NOT USED
                break;
            case Stat.Type.CustomCreatureBoost:
                CustomCreatureBoost += amount;          //NOT USED
                break;
            case Stat.Type.AllyCustomCreatureDamageIncrease:
                AllyCustomCreatureDamageIncrease += amount;
                break;
            case Stat.Type.CustomCreatureDamageVsBoss:
                CustomCreatureDamageVsBoss += amount;   //NOT USED
                break;
            case Stat.Type.CustomCreatureAutoSpawn:
                CustomCreatureAutoSpawn += amount;      //NOT USED
                break;
            case Stat.Type.ContributionExpRewardIncrease:
                ContributionExpRewardIncrease += amount;
                break;

            case Stat.Type.BodyPartsAllCreatureDamageIncrease:
                BodyPartsAllCreatureDamageIncrease += amount;
                break;
            case Stat.Type.LegPartsAllCreatureDamageIncrease:
                LegPartsAllCreatureDamageIncrease += amount;
                break;
            case Stat.Type.LClawPartsAllCreatureDamageIncrease:
                LClawPartsAllCreatureDamageIncrease += amount;
                break;
            case Stat.Type.RClawPartsAllCreatureDamageIncrease:
                RClawPartsAllCreatureDamageIncrease += amount;
                break;

            case Stat.Type.TapperCrabDurationIncrease:
                TapperCrabDurationIncrease += amount;
                break;
            case Stat.Type.EvmevanCrabSpawnSpeedIncrease:
                EvmevanCrabSpawnSpeedIncrease += amount;
                break;

            case Stat.Type.CoopTimerAndCostReduction:
                CoopTimerAndCostReduction += amount;
                break;

            case Stat.Type.IdleAutoAdvanceProgress:
                IdleAutoAdvanceProgress += amount;
                break;
            case Stat.Type.PearlDropsFromFairies:
                PearlDropsFromFairies += amount;
                break;
            case Stat.Type.GoldenRayGoldBoost:
                GoldenRayGoldBoost += amount;
                break;

            case Stat.Type.SkillActiveCreatureDamageBuff:
                SkillActiveCreatureDamageBuff += amount;
                break;
            // ActivatedSkillCount is summed like any other grant, so grants of 1 and 1 give 2;
            // PrestigeReset zeroes it.
            case Stat.Type.ActivatedSkillCount:
                ActivatedSkillCount += amount;
                break;

            case Stat.Type.KingMountSkillCooldownReduce:
                KingMountSkillCooldownReduce += amount;
                break;
            case Stat.Type.KingMountSkillDurationIncrease:
                KingMountSkillDurationIncrease += amount;
                break;
            case Stat.Type.KingMountDamageIncrease:
                KingMountDamageIncrease += amount;
                break;
            // This enum member feeds the field KingMountLaserIncrease.
            case Stat.Type.KingMountLaserCount:
                KingMountLaserIncrease += amount;
                break;
            // KingMountCreature is handled with the King Mount types here, although its field is
            // declared earlier.
            case Stat.Type.KingMountCreature:
                KingMountCreature += amount;
                break;

            case Stat.Type.AllCreatureMonthlySkillDamageIncrease:
                AllCreatureMonthlySkillDamageIncrease += amount;
                break;
            case Stat.Type.AllAmethystMonthlySkillDamageIncrease:
                AllAmethystMonthlySkillDamageIncrease += amount;
                break;
            case Stat.Type.AllEmeraldMonthlySkillDamageIncrease:
                AllEmeraldMonthlySkillDamageIncrease += amount;
                break;
            case Stat.Type.AllGarnetMonthlySkillDamageIncrease:
                AllGarnetMonthlySkillDamageIncrease += amount;
                break;
            case Stat.Type.MonthlySkillGoldDroppedIncrease:
                MonthlySkillGoldDroppedIncrease += amount;
                break;

            case Stat.Type.MidasBonus:
                MidasBonus += amount;
                break;

            case Stat.Type.TournamentLeap:
                TournamentLeap += amount;
                break;
            case Stat.Type.TournamentMastery:
                TournamentMastery += amount;
                break;
            // This enum member feeds the field SkillDurationUp.
            case Stat.Type.SkillActiveDurationUp:
                SkillDurationUp += amount;
                break;
            case Stat.Type.SkillActiveGoldUp:
                SkillActiveGoldUp += amount;
                break;
            case Stat.Type.LimitedBossPearlChance:
                LimitedBossPearlChance += amount;
                break;
            case Stat.Type.HonorBonus:
                HonorBonus += amount;
                break;
            case Stat.Type.EcdysisDnaBonus:
                EcdysisDnaBonus += amount;
                break;

            case Stat.Type.MemoryAllCreatureDmgUp:
                MemoryAllCreatureDmgUp += amount;
                break;
            case Stat.Type.MemoryGoldDropUp:
                MemoryGoldDropUp += amount;
                break;
            case Stat.Type.Tournament:
                Tournament += amount;
                break;
            case Stat.Type.SuperEcdysisDnaBonus:
                SuperEcdysisDnaBonus += amount;
                break;
            case Stat.Type.MonthlySkillCrystalDamageIncrease:
                MonthlySkillCrystalDamageIncrease += amount;
                break;
            case Stat.Type.MonthlySkillExtraFairyChance:
                MonthlySkillExtraFairyChance += amount;
                break;
            case Stat.Type.AbysswyrmExtraChance:
                AbysswyrmExtraChance += amount;
                break;
            
            // Returning false here is what stops AddStat from recording the grant and raising
            // OnStatsChanged.
            default:
                doEditStat = false;
                break;
        }
        return doEditStat;
    }

    /// <summary>
    /// Clears grants and totals for a prestige. The fields assigned below are set to zero and their
    /// grants are dropped. Fields not assigned here, MonsterGoldBoost and those from the
    /// custom-creature stats on (body-part, King Mount and monthly totals among them), keep both
    /// their grants and their totals, so the two still match and a later RemoveStat still
    /// subtracts correctly. No event is raised for any of these changes.
    /// </summary>
    public void PrestigeReset()
    {
        // Walks backwards so that each RemoveAt shifts only entries already visited; a forward
        // loop would skip the entry after each removal. The test compares Stat.Type values by
        // their numeric order, so where a type is declared in that enum decides whether its grants
        // survive a prestige.
        for (int i = statList.Count - 1; i >= 0; i--)
        {
            // The grants kept in the list are those whose fields are left out of the zeroing below:
            // MonsterGoldBoost, and the types from CustomCreatureDamageIncrease on but for
            // ActivatedSkillCount.
            if (statList[i].type != Stat.Type.MonsterGoldBoost &&
                (statList[i].type < Stat.Type.CustomCreatureDamageIncrease || statList[i].type == Stat.Type.ActivatedSkillCount))
                statList.RemoveAt(i);
        }

        //Krill Stats
        AllCreatureDamageIncrease = 0;
        // From here on, the fields are set straight to 0 rather than passed through UpdateStat, so
        // no handler is called and OnUpgradeCostReduceChanged does not fire.
        AllCreatureCriticalChanceIncrease = 0;
        AllCreatureCriticalDamageIncrease = 0;
        AllCreatureDodgeChanceIncrease = 0;
        AllCreatureSpeedIncrease = 0;
        AllCreatureDamageVsBoss = 0;
        AllCreatureBadgesBonusDamageIncrease = 0;
        AllCreatureCrystalFullSetDamageMultiplierIncrease = 0;

        AllKrillDamageIncrease = 0;
        AllKrillCriticalChanceIncrease = 0;
        AllKrillCriticalDamageIncrease = 0;
        AllKrillDodgeChanceIncrease = 0;
        AllKrillSpeedIncrease = 0;
        AllKrillSpecialDamageBySpeed = 0;
        AllKrillSpecialCriticalDamageByQueen = 0;
        AllKrillEvolutionBonusDamageIncrease = 0;
        AllKrillCrystalBonusDamageIncrease = 0;
        AllKrillCrystalSetDamageMultiplierIncrease = 0;

        //Crab Stats
        AllCrabDamageIncrease = 0;
        AllCrabCriticalChanceIncrease = 0;
        AllCrabCriticalDamageIncrease = 0;
        AllCrabDodgeChanceIncrease = 0;
        AllCrabSpeedIncrease = 0;
        AllCrabSpecialSelfDestruct = 0;
        AllCrabSpecialGoldDropOnDeath = 0;
        AllCrabEvolutionBonusDamageIncrease = 0;
        AllCrabCrystalBonusDamageIncrease = 0;
        AllCrabCrystalSetDamageMultiplierIncrease = 0;

        //Lobster Stats
        AllLobsterDamageIncrease = 0;
        AllLobsterCriticalChanceIncrease = 0;
        AllLobsterCriticalDamageIncrease = 0;
        AllLobsterDodgeChanceIncrease = 0;
        AllLobsterSpeedIncrease = 0;
        AllLobsterSpecialThornDamage = 0;
        AllLobsterSpecialBossDamage = 0;
        AllLobsterEvolutionBonusDamageIncrease = 0;
        AllLobsterCrystalBonusDamageIncrease = 0;
        AllLobsterCrystalSetDamageMultiplierIncrease = 0;


        // MonsterGoldBoost, declared next to GoldDropped, is skipped here, which matches its
        // exemption in the filter above.
        GoldDropped = 0;

        ExtraPlayerCreature = 0;
        ExtraAutoCreature = 0;

        ConstantDamageToMonster = 0;

        AllAutoCreatureDamageIncrease = 0;
        AllAutoCreatureDamageVsBoss = 0;
        AllAutoCreatureSpawnSpeedIncrease = 0;

        AllCreatureSkillDamageIncrease = 0;
        AllPlayerCreatureSkillDamageIncrease = 0;
        AllAutoCreatureSkillDamageIncrease = 0;

        AllCreatureSkillSpeedIncrease = 0;
        AllPlayerCreatureBonusFromAutoDamage = 0;
        AllAutoCreatureSkillSpeedIncrease = 0;

        SkillNukeCooldownReduce = 0;
        SkillAutoSpawnCooldownReduce = 0;
        SkillCriticalCooldownReduce = 0;
        SkillExtraAutoCooldownReduce = 0;
        SkillExtraPlayerCooldownReduce = 0;
        SkillGoldCooldownReduce = 0;

        SkillAutoSpawnDurationIncrease = 0;
        SkillCriticalDurationIncrease = 0;
        SkillExtraAutoDurationIncrease = 0;
        SkillExtraPlayerDurationIncrease = 0;

        SkillGoldAmountIncrease = 0;

        AllCreatureArtifactDamageIncrease = 0;
        AllKrillArtifactDamageIncrease = 0;
        AllCrabArtifactDamageIncrease = 0;
        AllLobsterArtifactDamageIncrease = 0;
        AllPlayerCreatureArtifactDamageIncrease = 0;
        AllAutoCreatureArtifactDamageIncrease = 0;

        BossMonsterGoldDroppedIncrease = 0;
        NormalMonsterGoldDroppedIncrease = 0;
        AllGoldReceivedIncrease = 0;

        GoldenMonsterChanceIncrease = 0;
        GoldenMonsterGoldDroppedIncrease = 0;

        DoubleFairyChanceIncrease = 0;
        // BugIntervalReduce, declared next to FairyIntervalReduce, is not zeroed here.
        FairyIntervalReduce = 0;

        RelicsDroppedIncrease = 0;
        ProgressDistanceReduced = 0;

        // Zeroing this total directly skips the extra event that UpdateStat raises for it.
        UpgradeCostReduce = 0;
        PrestigeStartProgress = 0;

        BossHealthReduce = 0;
        BossTimerSpeedReduce = 0;
        BossTimeIncrease = 0;

        BubbleShieldOn = 0;
        AutoBubbleShieldOn = 0;
        AllAutoCreatureCriticalExtraDamage = 0;
        SpawnedPlayerCreatureSpeedIncrease = 0;

        AllAmethystSkillTreeDamageIncrease = 0;
        AllEmeraldSkillTreeDamageIncrease = 0;
        AllGarnetSkillTreeDamageIncrease = 0;
        AllCreatureSkillTreeDamageIncrease = 0;

        SkillTreeGoldDropIncrease = 0;
        SkillTreeIdleGoldIncrease = 0;

        EvolveRelicIncrease = 0;
        PrestigeRelicByArtifactCount = 0;
        ArtifactSetRelicIncrease = 0;

        CrystalDamageIncrease = 0;
        ArtifactDamageIncrease = 0;

        FairySkillDurationIncrease = 0;
        BossDropPearlChance = 0;
        MonsterDeathSpeedBoost = 0;
        SkillNukeEnhance = 0;
        SkillAutoSpawnEnhance = 0;
        SkillCriticalEnhance = 0;
        SkillExtraAutoEnhance = 0;
        SkillExtraPlayerEnhance = 0;
        SkillGoldEnhance = 0;
        GoldenBossMonsterChance = 0;
        ExplodingFairy = 0;
        TreasureBlueFairy = 0;
        PlayerUniqueCreature = 0;
        // KingMountCreature, declared right after these two, is not zeroed, so it keeps its total
        // across a prestige.
        AutoUniqueCreature = 0;

        SpikyVines = 0;
        AmethystSpecialSkillSpawnOnTap = 0;
        EmeraldSpecialSkillGoldOnCritical = 0;
        GarnetSpecialSkillDamageOnDodge = 0;

        // These are the last fields in declaration order that PrestigeReset zeroes before the
        // separate ActivatedSkillCount step.
        EvolutionGildLevels = 0;
        SpecialCreatureSkillTreeDamageIncrease = 0;

        // ActivatedSkillCount is zeroed on prestige, while the totals declared near it in the
        // field list, from the body-part stats onward, are left as they are with their grants.
        ActivatedSkillCount = 0;
    }
}
