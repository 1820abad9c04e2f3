using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's all-time statistics, kept in the saved game. Play time is counted up to each save.
/// </summary>
public class StatisticsManager : MonoSingleton<StatisticsManager>, ISaveGameDataHandler
{
    public enum AllTimeStatisticsType
    {
        AccumulatedGold,
        AccumulatedClicks,
        AccumulatedMonsterKills,
        AccumulatedBossKills,
        AccumulatedCriticals,
        HighestDistanceReached,
        AccumulatedPrestiges,
        AccumulatedGoldenMonstersKilled,
        AccumulatedPlayTime,
        AccumulatedRelicsCollected,
        AccumulatedFairiesActivated,
        AccumulatedQueenSkillsLearned,
        CurrentArtifactsOwned,
        AccumulatedSkillPointsCollected,
        HighestCoopTier,
        HighestCoopLevelDefeated,
        HighestCoopLevelUnlocked,
        AccumulatedEventChestsRewarded
    }

    private Dictionary<AllTimeStatisticsType, double> statistics = new Dictionary<AllTimeStatisticsType, double>();

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Statistics", this);
    }

    public double GetStatistic(AllTimeStatisticsType type)
    {
        double value;
        statistics.TryGetValue(type, out value);
        return value;
    }

    /// <summary>An accumulated statistic adds the amount; a highest one keeps the larger; a current one takes it.</summary>
    public void UpdateStatistic(AllTimeStatisticsType type, double amount = 1)
    {
        switch (type)
        {
            case AllTimeStatisticsType.HighestDistanceReached:
            case AllTimeStatisticsType.HighestCoopTier:
            case AllTimeStatisticsType.HighestCoopLevelDefeated:
            case AllTimeStatisticsType.HighestCoopLevelUnlocked:
                statistics[type] = Math.Max(GetStatistic(type), amount);
                break;
            case AllTimeStatisticsType.CurrentArtifactsOwned:
                statistics[type] = amount;
                break;
            default:
                statistics[type] = GetStatistic(type) + amount;
                break;
        }
    }

    /// <summary>Back to 0, as a new co-op tier does with its levels.</summary>
    public void ResetStatistic(AllTimeStatisticsType type)
    {
        statistics[type] = 0;
    }

    public string GetSaveGameData()
    {
        // The play time since the last save or load is counted in now; the save resets that mark.
        statistics[AllTimeStatisticsType.AccumulatedPlayTime] = GetStatistic(AllTimeStatisticsType.AccumulatedPlayTime) + Time.time - SaveGameSystem.Instance.LastSaveLoadTime;
        return JsonConvert.SerializeObject(statistics);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        statistics = JsonConvert.DeserializeObject<Dictionary<AllTimeStatisticsType, double>>(dataString);
    }
}
