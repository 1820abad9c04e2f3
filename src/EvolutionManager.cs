using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The evolutions collected, counted for each family's slot (0 Krill, 1 Crab, 2 Lobster) against how many that family
/// has. Each evolved creature is new until the collection is seen, and each time it evolves again its gild level rises.
/// From each count in bonusCounts a family's creatures get the matching bonusAmounts percent of damage. All of it is
/// kept in the saved game.
/// </summary>
public class EvolutionManager : MonoSingleton<EvolutionManager>, ISaveGameDataHandler
{
    public class EvolutionCreatureInfo
    {
        public int gildLevel;
        public bool isNew;
    }

    private class SaveData
    {
        public Dictionary<int, int> Counts = new Dictionary<int, int>();
        public Dictionary<string, EvolutionCreatureInfo> Creatures = new Dictionary<string, EvolutionCreatureInfo>();
    }

    public int[] slotTotalEvolutionCounts;
    public int[] bonusCounts;
    public int[] bonusAmounts;

    private SaveData data = new SaveData();

    private readonly Stat[] familyBonusStats =
    {
        new Stat(Stat.Type.AllKrillEvolutionBonusDamageIncrease, 0),
        new Stat(Stat.Type.AllCrabEvolutionBonusDamageIncrease, 0),
        new Stat(Stat.Type.AllLobsterEvolutionBonusDamageIncrease, 0)
    };

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Evolution", this);
    }

    public int GetSlotEvolutionCount(int slot)
    {
        int count;
        data.Counts.TryGetValue(slot, out count);
        return count;
    }

    public int GetSlotTotalEvolutionCount(int slot)
    {
        return slotTotalEvolutionCounts[slot];
    }

    /// <summary>The next count that raises the bonus; the count itself once no higher one does.</summary>
    public int GetNextCount(int count)
    {
        int next = Array.Find(bonusCounts, bonusCount => bonusCount > count);
        return next > 0 ? next : count;
    }

    /// <summary>The damage bonus, in percent, that a family with that count has.</summary>
    public int GetStatAmount(int count)
    {
        int index = Array.FindLastIndex(bonusCounts, bonusCount => bonusCount <= count);
        return index < 0 ? 0 : bonusAmounts[index];
    }

    public bool IsCollected(string shortKey)
    {
        return data.Creatures.ContainsKey(shortKey);
    }

    /// <summary>An uncollected evolution has gild level 0 and is not new.</summary>
    public EvolutionCreatureInfo GetEvolutionCreatureInfo(string shortKey)
    {
        EvolutionCreatureInfo info;
        return data.Creatures.TryGetValue(shortKey, out info) ? info : new EvolutionCreatureInfo();
    }

    /// <summary>A creature evolved: the first time it joins its family's collection as new, after that it is gilded.</summary>
    public void AddEvolution(int slot, string shortKey)
    {
        if (IsCollected(shortKey))
        {
            data.Creatures[shortKey].gildLevel++;
            return;
        }
        data.Creatures[shortKey] = new EvolutionCreatureInfo { isNew = true };
        data.Counts[slot] = GetSlotEvolutionCount(slot) + 1;
        ApplyStats();
    }

    public void ClearNewEvolution(string shortKey)
    {
        if (IsCollected(shortKey))
        {
            data.Creatures[shortKey].isNew = false;
        }
    }

    /// <summary>Each family's damage bonus for its count, applied anew.</summary>
    public void ApplyStats()
    {
        for (int slot = 0; slot < familyBonusStats.Length; slot++)
        {
            MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(familyBonusStats[slot]);
            familyBonusStats[slot].amount = GetStatAmount(GetSlotEvolutionCount(slot));
            MonoSingleton<GlobalStatSystem>.Instance.AddStat(familyBonusStats[slot]);
        }
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
        ApplyStats();
    }
}
