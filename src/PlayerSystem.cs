using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using Newtonsoft.Json;

/// <summary>
/// The player's wallet, progress and records, kept in the saved game.
/// </summary>
public class PlayerSystem : MonoSingleton<PlayerSystem>, ISaveGameDataHandler
{
    private class PlayerSaveData
    {
        public int Gems;
        public BigNumber Gold;
        public List<string> CheatAttempts;
        public int PrestigeCount;
        public DateTime LastPrestigeDate;
        public int Progress = 1;
        public BigNumber Relics;
        public DateTime SaveTime;
        public string Name;
        public string CloudSaveId;
    }

    private List<string> cheatAttempts = new List<string>();

    public static bool IsInstanceReady
    {
        get { return isInstanceReady; }
    }

    public event Action OnDisplayedGoldUpdated;
    public event Action OnProgressUpdated;
    public event Action OnDisplayedRelicsUpdated;
    public event Action OnNameChanged;
    /// <summary>The creatures swam further, by the metres given.</summary>
    public event Action<int> OnProgressIncrease;
    public event Action OnPrestige;

    public ObscuredInt Gems { get; private set; }

    public ObscuredBigNumber Gold { get; private set; }

    /// <summary>The gold the HUD shows: it lags behind Gold until the coins are collected. Not saved.</summary>
    public BigNumber DisplayedGold { get; private set; }

    public int PrestigeCount { get; private set; }

    private string playerName = string.Empty;

    /// <summary>The name the player chose.</summary>
    public string Name
    {
        get { return playerName; }
        set
        {
            playerName = value;
            OnNameChanged?.Invoke();
        }
    }

    /// <summary>The cloud-save account this game's progress belongs to.</summary>
    public string CloudSaveId { get; set; }

    /// <summary>How far the creatures have swum: the level of the monster they fight, in metres.</summary>
    public ObscuredInt Progress { get; private set; } = 1;

    public DateTime LastPrestigeDate { get; private set; }

    /// <summary>The relics (DNA) that prestiges gave, which buy and upgrade artifacts.</summary>
    public BigNumber Relics { get; private set; }

    /// <summary>The relics the HUD shows: they follow Relics when synced. Not saved.</summary>
    public BigNumber DisplayedRelics { get; private set; }

    /// <summary>The gold the queens earned while the game was closed, until the player collects it.</summary>
    public ObscuredBigNumber UncollectedOfflineGold { get; set; }

    /// <summary>Seconds between the last save and this start.</summary>
    public double SecondsAway { get; private set; }

    /// <summary>The gems the HUD shows: they lag behind Gems until the gem particles land. Not saved.</summary>
    public int DisplayedGems { get; private set; }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Player", this);
    }

    public void AddCheatAttempt(string cheatAttempt)
    {
        cheatAttempts.Add(cheatAttempt);
    }

    /// <summary>Whether the player holds gems that no fair game reaches, past the limits the anti-cheat check flags;
    /// such a player is kept out of the co-op fights.</summary>
    public bool IsCheater
    {
        get { return Gems >= 880000 || Gems < -10; }
    }

    public List<string> GetCheatAttempts()
    {
        return new List<string>(cheatAttempts);
    }

    /// <summary>Removes one recorded entry for each one given.</summary>
    public void RemoveCheatAttempts(List<string> removedAttempts)
    {
        foreach (string cheatAttempt in removedAttempts)
        {
            cheatAttempts.Remove(cheatAttempt);
        }
    }

    public void AddGems(int amount)
    {
        Gems += amount;
    }

    public void AddGold(BigNumber amount)
    {
        Gold = Gold + amount;
    }

    public void AddDisplayedGold(BigNumber amount)
    {
        DisplayedGold = DisplayedGold + amount;
        OnDisplayedGoldUpdated?.Invoke();
    }

    public void AddRelics(BigNumber amount)
    {
        Relics = Relics + amount;
    }

    public void SyncDisplayedRelics()
    {
        DisplayedRelics = Relics;
        OnDisplayedRelicsUpdated?.Invoke();
    }

    public void AddDisplayedRelics(BigNumber amount)
    {
        DisplayedRelics = DisplayedRelics + amount;
        OnDisplayedRelicsUpdated?.Invoke();
    }

    /// <summary>A new run after a prestige: back to the first metre with no gold, one prestige more.</summary>
    public void PrestigeReset()
    {
        Progress = 1;
        Gold = BigNumber.ZERO;
        DisplayedGold = BigNumber.ZERO;
        PrestigeCount++;
        LastPrestigeDate = MonoSingleton<TimeManager>.Instance.ServerUtcTime;
        OnDisplayedGoldUpdated?.Invoke();
        OnProgressUpdated?.Invoke();
        OnPrestige?.Invoke();
    }

    public void AddProgress(int distance)
    {
        Progress += distance;
        OnProgressUpdated?.Invoke();
        OnProgressIncrease?.Invoke(distance);
    }

    /// <summary>The gold a normal monster of the current level drops.</summary>
    public BigNumber GetCurrentLevelMonsterGold()
    {
        return FormulaCalculations.CalculateMonsterGold(Progress, Monster.Type.Normal);
    }

    public void RecordGoldBoostAdWatched()
    {
        GameAnalytics.NewDesignEvent("Ads:GoldBoost:Watched");
    }

    public void AddDisplayedGems(int amount)
    {
        DisplayedGems += amount;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new PlayerSaveData { Gems = Gems, Gold = Gold, CheatAttempts = cheatAttempts, PrestigeCount = PrestigeCount, LastPrestigeDate = LastPrestigeDate, Progress = Progress, Relics = Relics, SaveTime = MonoSingleton<TimeManager>.Instance.ServerUtcTime, Name = Name, CloudSaveId = CloudSaveId });
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        PlayerSaveData saveData = JsonConvert.DeserializeObject<PlayerSaveData>(dataString);
        Gems = saveData.Gems;
        DisplayedGems = Gems;
        Gold = saveData.Gold;
        DisplayedGold = Gold;
        cheatAttempts = saveData.CheatAttempts ?? new List<string>();
        PrestigeCount = saveData.PrestigeCount;
        LastPrestigeDate = saveData.LastPrestigeDate;
        Progress = saveData.Progress;
        Relics = saveData.Relics;
        playerName = saveData.Name ?? string.Empty;
        CloudSaveId = saveData.CloudSaveId;
        SecondsAway = saveData.SaveTime == default(DateTime) ? 0d : Math.Max(0d, (MonoSingleton<TimeManager>.Instance.ServerUtcTime - saveData.SaveTime).TotalSeconds);
        SyncDisplayedRelics();
        OnDisplayedGoldUpdated?.Invoke();
        OnProgressUpdated?.Invoke();
    }
}
