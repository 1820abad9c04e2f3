using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The co-op mode's holdings and the player's side of the co-op server: the chests and the event chests waiting to be
/// opened; the player's co-op rank and exp, with the war rewards and the allies' thanks waiting to be added; the
/// battles: the difficulty chosen, the free entry and its cooldown, the reptiles killed toward the special boss, and
/// the tier its kills raise; the helpers of the last battle entered; and the daily war's totals as the server last told
/// them. Kept in the saved game.
/// </summary>
public class CoopManager : MonoSingleton<CoopManager>, ISaveGameDataHandler
{
    public enum ServerResult
    {
        SUCCESS,
        NO_INTERNET,
        CHEATER,
        FEATURE_NOT_AVAILABLE,
        VERSION_MISMATCH,
        FAILED
    }

    /// <summary>Another player whose creature fights beside this one's, or who thanked it for its help.</summary>
    public class CoopHelper
    {
        public string PlayerId;
        public string PlayerName;
        public int Rank;
        /// <summary>Their creature's parts by key: body, legs, left claw, right claw.</summary>
        public string[] CreatureParts;
        public CustomCreatureData CustomCreatureData;
    }

    private class SaveData
    {
        public int Chests;
        public int EventChests;
        /// <summary>The id the server knows this player by.</summary>
        public string PlayerId = Guid.NewGuid().ToString("N");
        public int Rank = 1;
        public int Exp;
        public int PooledExp;
        public int PooledAllyExp;
        public bool HasNewChests;
        public DateTime? LastContributionDate;
        public int Difficulty = 1;
        /// <summary>When the next free battle entry is ready (server time); none means now.</summary>
        public DateTime? NextFreeEntryTime;
        public int NormalReptileKillCount;
        public int SpecialBossKillCount;
        public int Tier = 1;
    }

    private SaveData data = new SaveData();

    /// <summary>The count of chests or event chests changed.</summary>
    public event Action UnopenedChestsUpdated;

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Coop", this);
    }

    public int UnopenedChests
    {
        get { return data.Chests; }
    }

    public int UnopenedEventChests
    {
        get { return data.EventChests; }
    }

    /// <summary>Whether chests came since the co-op pop-up was last closed.</summary>
    public bool HasNewChests
    {
        get { return data.HasNewChests; }
        set { data.HasNewChests = value; }
    }

    /// <summary>The player's co-op rank, from 1.</summary>
    public int PlayerLevel
    {
        get { return data.Rank; }
    }

    /// <summary>The exp gathered toward the next rank.</summary>
    public int CurrentLevelExp
    {
        get { return data.Exp; }
    }

    /// <summary>The exp the next rank takes from this one.</summary>
    public int ExpToNextLevel
    {
        get
        {
            FormulaSettings.CoopVars vars = FormulaSettings.Instance.coopVars;
            return (int)Math.Round(vars.rankBaseExp * Math.Pow(vars.rankExpGrowth, data.Rank - 1));
        }
    }

    /// <summary>The exp a claimed war reward gave, until it is added.</summary>
    public int PooledExp
    {
        get { return data.PooledExp; }
    }

    /// <summary>The exp the allies' thanks gave, until it is added.</summary>
    public int PooledAllyExp
    {
        get { return data.PooledAllyExp; }
    }

    /// <summary>The day of the player's last war contribution that is not claimed yet; none when there is none.</summary>
    public DateTime? LastContributionDate
    {
        get { return data.LastContributionDate; }
    }

    public int LastRetrievedTotalContributionAmount { get; private set; }

    public int LastRetrievedPlayerContributionAmount { get; private set; }

    public int LastRetrievedTotalReptilesCount { get; private set; }

    public int LastRetrievedPlayerReptilesCount { get; private set; }

    /// <summary>The difficulty level of the next battle, from 1.</summary>
    public int SelectedDifficulty
    {
        get { return data.Difficulty; }
    }

    public bool IsFreeEntryAvailable
    {
        get { return data.NextFreeEntryTime == null || MonoSingleton<TimeManager>.Instance.ServerUtcTime >= data.NextFreeEntryTime.Value; }
    }

    /// <summary>Seconds until the next free entry; 0 once it is ready.</summary>
    public double TimeUntilNextFreeEntry
    {
        get { return IsFreeEntryAvailable ? 0d : (data.NextFreeEntryTime.Value - MonoSingleton<TimeManager>.Instance.ServerUtcTime).TotalSeconds; }
    }

    /// <summary>The reptiles killed since the last special boss; five bring the special boss.</summary>
    public int NormalReptileKillCount
    {
        get { return data.NormalReptileKillCount; }
    }

    /// <summary>The player's co-op tier, from 1; a rank-up takes it to the highest tier reached.</summary>
    public int CoopTier
    {
        get { return data.Tier; }
    }

    /// <summary>The metres each tier above the first adds to the skip the reptile pop-up tells (20m at the first).</summary>
    public int SkipDistance
    {
        get { return (data.Tier - 1) * FormulaSettings.Instance.coopVars.skipDistancePerTier; }
    }

    /// <summary>The helpers the last battle entered was given, and the token that thanks them.</summary>
    public List<CoopHelper> Helpers { get; private set; } = new List<CoopHelper>();

    public int ThankToken { get; private set; }

    /// <summary>The allies whose thanks the last fetch brought, each with their creature.</summary>
    public List<CoopHelper> RecentThanks { get; private set; } = new List<CoopHelper>();

    public void AddChest(int amount)
    {
        data.Chests += amount;
        if (amount > 0)
        {
            data.HasNewChests = true;
        }
        UnopenedChestsUpdated?.Invoke();
    }

    public void AddEventChest(int amount)
    {
        data.EventChests += amount;
        UnopenedChestsUpdated?.Invoke();
    }

    /// <summary>Adds exp toward the next ranks; returns how many ranks it climbed.</summary>
    public int AddExp(int exp)
    {
        data.Exp += exp;
        int levelUpCount = 0;
        while (data.Exp >= ExpToNextLevel)
        {
            data.Exp -= ExpToNextLevel;
            data.Rank++;
            levelUpCount++;
        }
        return levelUpCount;
    }

    public void SetDifficulty(int level)
    {
        data.Difficulty = level;
    }

    /// <summary>Takes the free entry if it is ready, starting its cooldown (shortened by the co-op timer bonus);
    /// false if it is not ready.</summary>
    public bool GiveFreeEntry()
    {
        if (!IsFreeEntryAvailable)
        {
            return false;
        }
        double cooldown = FormulaSettings.Instance.coopVars.freeEntryCooldown * (100 - MonoSingleton<GlobalStatSystem>.Instance.CoopTimerAndCostReduction) / 100d;
        data.NextFreeEntryTime = MonoSingleton<TimeManager>.Instance.ServerUtcTime.AddSeconds(cooldown);
        return true;
    }

    /// <summary>The rank-up to the tier that many above.</summary>
    public void TierRankUp(int count)
    {
        data.Tier += count;
    }

    /// <summary>A won battle: its reptile counts toward the special boss, a special boss toward the next tier, its level
    /// is defeated, and its war points (raised by the co-op exp bonus, doubled while 2XEXP runs) go to today's war.
    /// Returns the points.</summary>
    public int AddCoopMonsterKill(Monster monster)
    {
        FormulaSettings.CoopVars vars = FormulaSettings.Instance.coopVars;
        StatisticsManager statistics = MonoSingleton<StatisticsManager>.Instance;
        bool isBoss = monster.type == Monster.Type.CoopBoss;
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        int bonusPercentage = (int)((stats.CoopEXPMultiplier / 100f) * (1 + stats.HonorBonus / 100f));
        int exp = FormulaCalculations.CalculateMonsterExp(data.Difficulty, isBoss ? Monster.Type.XXXLMonster : Monster.Type.MiniBoss, false) * (100 + bonusPercentage) / 100;
        if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive("2XEXP"))
        {
            exp *= 2;
        }
        if (isBoss)
        {
            data.NormalReptileKillCount = 0;
            data.SpecialBossKillCount++;
            if (data.SpecialBossKillCount >= vars.specialBossKillsPerTier)
            {
                data.SpecialBossKillCount = 0;
                statistics.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopTier, data.Tier + 1);
            }
        }
        else
        {
            data.NormalReptileKillCount++;
        }
        statistics.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopLevelDefeated, data.Difficulty);
        CoopServer.AddContribution(data.PlayerId, MonoSingleton<TimeManager>.Instance.ServerUtcTime, exp, 1);
        return exp;
    }

    public void ResetPooledExp()
    {
        data.PooledExp = 0;
    }

    public void ResetPooledAllyExp()
    {
        data.PooledAllyExp = 0;
    }

    /// <summary>Fetches the totals of the war of the player's last unclaimed contribution, else of today's war.</summary>
    public void GetCoopStats(Action<ServerResult> callback)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            callback(ServerResult.NO_INTERNET);
            return;
        }
        CoopServer.WarStats stats = CoopServer.GetWarStats(data.PlayerId, MonoSingleton<TimeManager>.Instance.ServerUtcTime);
        data.LastContributionDate = stats.lastContributionDate;
        LastRetrievedTotalContributionAmount = stats.totalContribution;
        LastRetrievedPlayerContributionAmount = stats.playerContribution;
        LastRetrievedTotalReptilesCount = stats.totalReptiles;
        LastRetrievedPlayerReptilesCount = stats.playerReptiles;
        callback(ServerResult.SUCCESS);
    }

    /// <summary>Claims the reward of the wars that have ended: its exp waits in PooledExp.</summary>
    public void GetCoopReward(Action<ServerResult> callback)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            callback(ServerResult.NO_INTERNET);
            return;
        }
        int? exp = CoopServer.ClaimWarReward(data.PlayerId, MonoSingleton<TimeManager>.Instance.ServerUtcTime);
        if (exp == null)
        {
            callback(ServerResult.FAILED);
            return;
        }
        data.PooledExp += exp.Value;
        data.LastContributionDate = null;
        callback(ServerResult.SUCCESS);
    }

    /// <summary>Fetches the thanks that allies sent since the last time: each one's exp, raised by the ally exp bonus,
    /// waits in PooledAllyExp, and the allies, their creatures built by initHelper, become RecentThanks.</summary>
    public void GetRecentThanks(Action<CoopHelper> initHelper, Action<ServerResult> callback)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            callback(ServerResult.NO_INTERNET);
            return;
        }
        List<CoopHelper> helpers = new List<CoopHelper>();
        foreach (CoopServer.Thanks thanks in CoopServer.TakeThanks(data.PlayerId))
        {
            data.PooledAllyExp += (int)(thanks.exp * (1 + MonoSingleton<GlobalStatSystem>.Instance.CoopAllyEXPMultiplier / 10000d));
            CoopHelper helper = new CoopHelper { PlayerName = thanks.fromName, Rank = thanks.fromRank, CreatureParts = thanks.fromCreatureParts };
            initHelper(helper);
            helpers.Add(helper);
        }
        RecentThanks = helpers;
        callback(ServerResult.SUCCESS);
    }

    /// <summary>Enters a battle of the chosen difficulty, which must be unlocked: the server gives its helpers, each
    /// with their creature built by initHelper.</summary>
    public void EnterCoopBattle(Action<CoopHelper> initHelper, Action<ServerResult> callback)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            callback(ServerResult.NO_INTERNET);
            return;
        }
        if (data.Difficulty > Convert.ToInt32(MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopLevelUnlocked)))
        {
            callback(ServerResult.FEATURE_NOT_AVAILABLE);
            return;
        }
        int token;
        List<CoopServer.Battle> battles = CoopServer.EnterCoopBattle(data.PlayerId, PlayerSystem.Instance.Name, data.Rank, GetPlayerCreatureParts(), MonoSingleton<TimeManager>.Instance.ServerUtcTime, out token);
        if (battles == null)
        {
            callback(ServerResult.FAILED);
            return;
        }
        Helpers = battles.ConvertAll(battle =>
        {
            CoopHelper helper = new CoopHelper { PlayerId = battle.playerId, PlayerName = battle.playerName, Rank = battle.playerRank, CreatureParts = battle.creatureParts };
            initHelper(helper);
            return helper;
        });
        ThankToken = token;
        callback(ServerResult.SUCCESS);
    }

    /// <summary>Thanks a helper of the battle of that token; the server takes one thanks for each.</summary>
    public void SendThanks(CoopHelper helper, int thankToken)
    {
        if (NetworkUtils.IsConnectionReachable())
        {
            CoopServer.SendThanks(data.PlayerId, thankToken, helper.PlayerId, PlayerSystem.Instance.Name, data.Rank, GetPlayerCreatureParts(), FormulaSettings.Instance.coopVars.thanksExp);
        }
    }

    /// <summary>The player's creature by part key (body, legs, left claw, right claw); none before it is unlocked.</summary>
    private static string[] GetPlayerCreatureParts()
    {
        CustomCreatureData creature = MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureData;
        return creature == null ? null : new[] { creature.bodyPartSettings.shortKey, creature.legsPartSettings.shortKey, creature.leftClawPartSettings.shortKey, creature.rightClawPartSettings.shortKey };
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
    }
}
