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
