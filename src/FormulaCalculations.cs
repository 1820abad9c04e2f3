using System;
using UnityEngine;

/// <summary>
/// The game's formulas: creature stats and damage, upgrade, skill and evolution costs, monster health and gold,
/// offline gold, power-up costs, artifact costs and the relics of a prestige.
/// </summary>
public static class FormulaCalculations
{
    /// <summary>Sets the slot's final stats from its base stats, its own bonuses and the global ones, then tells its
    /// listeners.</summary>
    public static void CalculateCreatureStats(CreatureSlot slot)
    {
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        Creature.Family family = slot.CreatureFamily;
        slot.FinalDamage = CalculateCreatureDamage(slot, slot.Level, false);
        slot.FinalCriticalChance = slot.BaseCriticalChance + slot.CriticalChanceIncrease + stats.AllCreatureCriticalChanceIncrease
            + ByFamily(family, stats.AllKrillCriticalChanceIncrease, stats.AllCrabCriticalChanceIncrease, stats.AllLobsterCriticalChanceIncrease);
        slot.FinalCriticalDamage = slot.BaseCriticalDamage + slot.CriticalDamageIncrease + stats.AllCreatureCriticalDamageIncrease
            + ByFamily(family, stats.AllKrillCriticalDamageIncrease, stats.AllCrabCriticalDamageIncrease, stats.AllLobsterCriticalDamageIncrease);
        slot.FinalDodgeChance = slot.BaseDodge + slot.DodgeChanceIncrease + stats.AllCreatureDodgeChanceIncrease
            + ByFamily(family, stats.AllKrillDodgeChanceIncrease, stats.AllCrabDodgeChanceIncrease, stats.AllLobsterDodgeChanceIncrease);
        slot.FinalSpeed = slot.BaseSpeed * (100 + slot.SpeedIncrease + stats.AllCreatureSpeedIncrease
            + ByFamily(family, stats.AllKrillSpeedIncrease, stats.AllCrabSpeedIncrease, stats.AllLobsterSpeedIncrease)) / 100f;
        slot.FinalDamageVsBoss = slot.DamageVsBoss + stats.AllCreatureDamageVsBoss;
        slot.TriggerStatsRecalculated();
    }

    /// <summary>A hit's damage at that level with every bonus the slot has now: its own, its family's, its family's
    /// evolutions', the gene lab's and the artifacts' increases, crystals, and an evolved queen's multiplier. perSecond gives a queen's damage a second, over her spawn interval.</summary>
    public static BigNumber CalculateCreatureDamage(CreatureSlot slot, int level, bool perSecond)
    {
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        Creature.Family family = slot.CreatureFamily;
        int increase = slot.DamageIncrease + stats.AllCreatureDamageIncrease + stats.AllCreatureArtifactDamageIncrease
            + (slot is AutoCreatureSlot ? stats.AllAutoCreatureArtifactDamageIncrease : stats.AllPlayerCreatureArtifactDamageIncrease)
            + ByFamily(family, stats.AllKrillDamageIncrease, stats.AllCrabDamageIncrease, stats.AllLobsterDamageIncrease)
            + ByFamily(family, stats.AllKrillCrystalBonusDamageIncrease, stats.AllCrabCrystalBonusDamageIncrease, stats.AllLobsterCrystalBonusDamageIncrease)
            + ByFamily(family, stats.AllKrillEvolutionBonusDamageIncrease, stats.AllCrabEvolutionBonusDamageIncrease, stats.AllLobsterEvolutionBonusDamageIncrease)
            + ByFamily(family, stats.AllAmethystSkillTreeDamageIncrease, stats.AllEmeraldSkillTreeDamageIncrease, stats.AllGarnetSkillTreeDamageIncrease);
        int setMultiplier = ByFamily(family, stats.AllKrillCrystalSetDamageMultiplierIncrease, stats.AllCrabCrystalSetDamageMultiplierIncrease, stats.AllLobsterCrystalSetDamageMultiplierIncrease);
        BigNumber damage = (BigNumber)(slot.BaseDamage * level) * (1d + increase / 100d) * Mathf.Max(1, setMultiplier)
            * Mathf.Max(1, stats.AllCreatureCrystalFullSetDamageMultiplierIncrease);
        AutoCreatureSlot queen = slot as AutoCreatureSlot;
        if (queen != null && queen.IsEvolved)
        {
            damage *= FormulaSettings.Instance.creatureVars.evolutionDamageMultiplier;
        }
        if (queen != null && perSecond)
        {
            damage *= 1d / queen.SpawnInterval;
        }
        return damage;
    }

    /// <summary>The gold that takes the slot from level to the next, less the upgrade cost reduction.</summary>
    public static BigNumber CalculateCreatureUpgradeCost(CreatureSlot slot, int level)
    {
        BigNumber cost = BigNumber.Pow(FormulaSettings.Instance.creatureVars.upgradeCostGrowth, level) * (BigNumber)slot.BaseSetting.baseCost;
        return BigNumber.Round(cost * (1d - MonoSingleton<GlobalStatSystem>.Instance.UpgradeCostReduce / 100d));
    }

    /// <summary>The gold that takes one of the player's creatures from level to the next.</summary>
    public static BigNumber CalculatePlayerCreatureUpgradeCost(CreatureSlot slot, int level)
    {
        return CalculateCreatureUpgradeCost(slot, level);
    }

    /// <summary>The gold that takes a queen from level to the next; from level 0 it is her price.</summary>
    public static BigNumber CalculateAutoCreatureUpgradeCost(AutoCreatureSlot slot, int level)
    {
        return CalculateCreatureUpgradeCost(slot, level);
    }

    public static BigNumber CalculateAutoCreatureSkillCost(AutoCreatureSlot slot, int levelRequirement)
    {
        return BigNumber.Round(CalculateCreatureUpgradeCost(slot, levelRequirement) * FormulaSettings.Instance.creatureVars.skillCostMultiplier);
    }

    public static BigNumber CalculateAutoCreatureEvolutionCost(AutoCreatureSlot slot, int evolveLevel)
    {
        return BigNumber.Round(CalculateCreatureUpgradeCost(slot, evolveLevel) * FormulaSettings.Instance.creatureVars.evolutionCostMultiplier);
    }

    public static bool IsBossLevel(int level)
    {
        return level % FormulaSettings.Instance.monsterVars.bossLevelInterval == 0;
    }

    public static BigNumber CalculateMonsterHealth(int level, Monster.Type type)
    {
        FormulaSettings.MonsterVars vars = FormulaSettings.Instance.monsterVars;
        BigNumber health = BigNumber.Round(BigNumber.Pow(vars.healthGrowth, level - 1) * (BigNumber)vars.baseHealth);
        return type == Monster.Type.Boss ? BigNumber.Round(health * vars.bossHealthMultiplier) : health;
    }

    /// <summary>A co-op reptile's health at that difficulty level, a special boss's (an XXXLMonster) more, raised for
    /// each tier above the first; usePrevTier takes the tier before, as it was until a rank-up.</summary>
    public static BigNumber CalculateMonsterHealth(int level, Monster.Type type, bool usePrevTier)
    {
        FormulaSettings.CoopVars vars = FormulaSettings.Instance.coopVars;
        double health = vars.monsterBaseHealth * Math.Pow(vars.monsterHealthGrowth, level - 1) * Math.Pow(vars.tierHealthGrowth, GetCoopMonsterTier(usePrevTier) - 1);
        return BigNumber.Round(type == Monster.Type.XXXLMonster ? health * vars.bossHealthMultiplier : health);
    }

    /// <summary>The war points (exp) a co-op reptile of that difficulty level gives, a special boss's more, raised for
    /// each tier above the first.</summary>
    public static int CalculateMonsterExp(int level, Monster.Type type, bool usePrevTier)
    {
        FormulaSettings.CoopVars vars = FormulaSettings.Instance.coopVars;
        int exp = (int)Math.Round(vars.monsterExpPerLevel * level * Math.Pow(vars.tierExpGrowth, GetCoopMonsterTier(usePrevTier) - 1));
        return type == Monster.Type.XXXLMonster ? exp * vars.bossExpMultiplier : exp;
    }

    /// <summary>The co-op monsters' tier: the highest reached, even before its rank-up has played.</summary>
    private static int GetCoopMonsterTier(bool usePrevTier)
    {
        int tier = Math.Max(MonoSingleton<CoopManager>.Instance.CoopTier, Convert.ToInt32(MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopTier)));
        return Math.Max(1, usePrevTier ? tier - 1 : tier);
    }

    /// <summary>Gold for each point of a normal monster's health at that level, more for a boss, raised by the monster
    /// gold boost; never below 1.</summary>
    public static BigNumber CalculateMonsterGold(int level, Monster.Type type)
    {
        FormulaSettings.MonsterGoldVars vars = FormulaSettings.Instance.monsterGoldVars;
        BigNumber gold = CalculateMonsterHealth(level, Monster.Type.Normal) * vars.goldPerHealth * (1d + MonoSingleton<GlobalStatSystem>.Instance.MonsterGoldBoost / 100d);
        if (type == Monster.Type.Boss)
        {
            gold *= vars.bossGoldMultiplier;
        }
        return BigNumber.Max(BigNumber.Round(gold), BigNumber.ONE);
    }

    /// <summary>The gold the queens earn in that many seconds: their damage against monsters of the current level, each
    /// point of health worth its share of the monster's gold.</summary>
    public static BigNumber CalculateOfflineGold(double seconds)
    {
        int level = PlayerSystem.Instance.Progress;
        BigNumber damage = BigNumber.ZERO;
        AutoCreatureSystem.Instance.CreatureSlots.ForEach(slot => damage += slot.FinalDPS * seconds);
        return BigNumber.Round(damage * CalculateMonsterGold(level, Monster.Type.Normal) / CalculateMonsterHealth(level, Monster.Type.Normal));
    }

    /// <summary>The gold that buys that many levels of the power-up from its level.</summary>
    public static BigNumber CalculatePowerUpUpgradeCost(PowerUp powerUp, int levels)
    {
        BigNumber cost = BigNumber.ZERO;
        for (int i = 0; i < levels; i++)
        {
            cost += BigNumber.Round(BigNumber.Pow(powerUp.powerUpData.costGrowth, powerUp.level + i) * (BigNumber)powerUp.powerUpData.baseCost);
        }
        return cost;
    }

    /// <summary>The relics that the purchase of that index (from 0) costs.</summary>
    public static int CalculateBuyArtifactCost(int purchaseIndex)
    {
        FormulaSettings.ArtifactVars vars = FormulaSettings.Instance.artifactVars;
        return (int)Math.Round(vars.buyCostBase * Math.Pow(vars.buyCostGrowth, purchaseIndex));
    }

    /// <summary>The relics that take an artifact from that level to the next.</summary>
    public static BigNumber CalculateUpgradeArtifactCost(int level, float costFactorX, float costFactorY)
    {
        return BigNumber.Round(BigNumber.Pow(level + 1, costFactorY) * costFactorX);
    }

    /// <summary>The relics a prestige gives now: for the distance past the requirement and the queens' levels, raised by
    /// the relic bonuses (the super prestige's own), and a number for each artifact owned.</summary>
    public static int CalculateTotalRelicsAmount(int totalQueenLevels, int progress, int artifactsCount, bool isSuperPrestige)
    {
        FormulaSettings.RelicVars vars = FormulaSettings.Instance.relicVars;
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        int relics = Math.Max(0, progress - vars.progressRequirement) / vars.progressPerRelic + totalQueenLevels / vars.queenLevelsPerRelic;
        int bonus = stats.RelicsDroppedIncrease + (isSuperPrestige ? stats.SuperEcdysisDnaBonus : stats.EcdysisDnaBonus);
        return relics * (100 + bonus) / 100 + artifactsCount * stats.PrestigeRelicByArtifactCount;
    }

    private static int ByFamily(Creature.Family family, int krill, int crab, int lobster)
    {
        switch (family)
        {
            case Creature.Family.Krill:
                return krill;
            case Creature.Family.Crab:
                return crab;
            case Creature.Family.Lobster:
                return lobster;
            default:
                return 0;
        }
    }
}
