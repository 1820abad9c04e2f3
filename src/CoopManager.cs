using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The co-op mode's holdings and the player's side of the co-op server: the chests and the event chests waiting to be
/// opened; the player's co-op rank and exp, with the war rewards and the allies' thanks waiting to be added; and the
/// daily war's totals as the server last told them. Kept in the saved game.
/// </summary>
public class CoopManager : MonoSingleton<CoopManager>, ISaveGameDataHandler
{
    public enum ServerResult
    {
        SUCCESS,
        NO_INTERNET,
        FAILED
    }

    /// <summary>Another player whose creature fights beside this one's, or who thanked it for its help.</summary>
    public class CoopHelper
    {
        public string PlayerName;
        public int Rank;
        /// <summary>Their creature's parts by id: body, legs, left claw, right claw.</summary>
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

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
    }
}
