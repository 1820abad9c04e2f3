using System;
using UnityEngine;

/// <summary>
/// The numbers the game's formulas run on, kept in the FormulaSettings asset under Resources.
/// </summary>
public class FormulaSettings : ScriptableObject
{
    [Serializable]
    public class MonsterVars
    {
        public double baseHealth;
        /// <summary>Each level's health is this many times the last one's.</summary>
        public double healthGrowth;
        public float bossHealthMultiplier;
        /// <summary>Every level that is a multiple of this is a boss.</summary>
        public int bossLevelInterval;
        /// <summary>Seconds a boss gives the creatures to kill it.</summary>
        public float bossTime;
    }

    [Serializable]
    public class MonsterGoldVars
    {
        /// <summary>The gold a monster drops for each point of its health.</summary>
        public float goldPerHealth;
        public float bossGoldMultiplier;
        /// <summary>Each watched boost video adds this share of monster gold.</summary>
        public float monsterGoldBoostMultiplier;
        /// <summary>A watched video adds this share of the offline gold.</summary>
        public float offlineGoldBonusMultiplier;
    }

    [Serializable]
    public class CreatureVars
    {
        /// <summary>Each level's upgrade costs this many times the last one's.</summary>
        public double upgradeCostGrowth;
        /// <summary>A queen's skill costs this many times the upgrade at its level.</summary>
        public float skillCostMultiplier;
        /// <summary>A queen's evolution costs this many times the upgrade at her evolve level.</summary>
        public float evolutionCostMultiplier;
        public float evolutionDamageMultiplier;
    }

    [Serializable]
    public class GameVars
    {
        /// <summary>The crab level from which the player can prestige.</summary>
        public int prestigeLevelRequirement;
        /// <summary>The metres a charge takes the creatures ahead.</summary>
        public int chargeDistance;
        /// <summary>The metres from which each part of the game opens.</summary>
        public int fairyBasicUnlockProgressRequirement;
        public int fairyAdvancedUnlockProgressRequirement;
        public int massiveGoldPowerUpProgressRequirement;
        public int monthlyEventUnlockProgressRequirement;
        public int coopUnlockProgressRequirement;
        public int dailyDungeonProgressRequirement;
    }

    [Serializable]
    public class ArtifactVars
    {
        /// <summary>The first artifact's price in relics; each next one costs this many times more.</summary>
        public double buyCostBase;
        public double buyCostGrowth;
    }

    [Serializable]
    public class RelicVars
    {
        /// <summary>A prestige gives a relic for each progressPerRelic metres past progressRequirement, and one for each
        /// queenLevelsPerRelic queen levels.</summary>
        public int progressRequirement;
        public int progressPerRelic;
        public int queenLevelsPerRelic;
    }

    [Serializable]
    public class TournamentVars
    {
        /// <summary>The most players a tournament room holds: the last prize's ranks run up to it.</summary>
        public int defaultMaxPlayersPerRoom;
        /// <summary>The tier (league) a new player starts in.</summary>
        public int defaultTier;
        /// <summary>The tiers from the lowest, each with the trophies that reach it and its prizes.</summary>
        public TournamentTierSettings[] tiers;
    }

    [Serializable]
    public class CoopVars
    {
        /// <summary>The exp from the first co-op rank to the second; each next rank takes rankExpGrowth times more.</summary>
        public int rankBaseExp;
        public double rankExpGrowth;
        /// <summary>A reptile's health at the first difficulty level; each next level has monsterHealthGrowth times more,
        /// each tier above the first tierHealthGrowth times more, and a special boss bossHealthMultiplier times more.</summary>
        public double monsterBaseHealth;
        public double monsterHealthGrowth;
        public double tierHealthGrowth;
        public double bossHealthMultiplier;
        /// <summary>The war points (exp) a reptile gives for each difficulty level; each tier above the first raises them
        /// by tierExpGrowth, and a special boss gives bossExpMultiplier times more.</summary>
        public int monsterExpPerLevel;
        public double tierExpGrowth;
        public int bossExpMultiplier;
        /// <summary>Seconds from a free battle entry to the next, and the seconds a battle lasts.</summary>
        public int freeEntryCooldown;
        public float battleTime;
        /// <summary>The special boss kills that take the player to the next tier, and the metres each tier adds to the
        /// skip.</summary>
        public int specialBossKillsPerTier;
        public int skipDistancePerTier;
        /// <summary>The exp a thanked helper gets.</summary>
        public int thanksExp;
    }

    private static FormulaSettings instance;

    public GameVars gameVars;
    public ArtifactVars artifactVars;
    public RelicVars relicVars;

    public MonsterVars monsterVars;
    public MonsterGoldVars monsterGoldVars;
    public CreatureVars creatureVars;

    public TournamentVars tournamentVars;
    public CoopVars coopVars;

    public static FormulaSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<FormulaSettings>("FormulaSettings");
            }
            return instance;
        }
    }
}
