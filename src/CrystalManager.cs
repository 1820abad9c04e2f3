/*
 * Keeps thirty crystal records, ten per type with indices 101–110, 201–210 and 301–310, built by
 * Load and reachable by index, by type and as one flat list, each with a sprite. Acquiring or
 * rerolling crystals changes their counts, then ReapplyStats removes, recomputes and re-adds seven
 * Stat objects in GlobalStatSystem: per-type bonus damage, per-type set multipliers and a full-set
 * multiplier. A type's set count is the lowest count among its ten crystals. CheckForSet compares
 * the new set counts with a snapshot taken by UpdateSetCounts to record newly completed sets. Load
 * must run before acquiring, rerolling or loading saves, since all of these read the dictionaries
 * it fills.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class CrystalManager : MonoSingleton<CrystalManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Repeats CrystalType and adds Full; it only tags entries in newAcquiredSets.
    /// </summary>
    public enum CrystalSetType
    {
        Amethyst,
        Emerald,
        Garnet,
        Full
    }

    public enum CrystalType
    {
        Amethyst,
        Emerald,
        Garnet
    }

    /// <summary>
    /// Each array needs at least ten entries, because Load reads positions 0 to 9 and throws on a
    /// shorter array.
    /// </summary>
    public tk2dSpriteData[] amethystCrystalSprites;
    public tk2dSpriteData[] emeraldCrystalSprites;
    public tk2dSpriteData[] garnetCrystalSprites;

    /// <summary>
    /// The same CrystalData objects sit in this dictionary, in crystalsByType and in
    /// allCrystalsList, so a count changed through one is seen through all three.
    /// </summary>
    private Dictionary<int, CrystalData> crystalsByIndex = new Dictionary<int, CrystalData>();
    private Dictionary<CrystalType, CrystalData[]> crystalsByType = new Dictionary<CrystalType, CrystalData[]>();
    private Dictionary<int, tk2dSpriteData> crystalSpritesByIndex = new Dictionary<int, tk2dSpriteData>();
    /// <summary>
    /// Holds the objects passed to AcquireCrystal, not the stored records, until
    /// ResetNewAcquiredCrystals clears it.
    /// </summary>
    private List<CrystalData> newAcquiredCrystals = new List<CrystalData>();
    private List<CrystalData> allCrystalsList = new List<CrystalData>();

    /// <summary>
    /// Created once in init and reused; ReapplyStats only changes their amounts.
    /// </summary>
    private Stat amethystCrystalDamageBonus;
    private Stat emeraldCrystalDamageBonus;
    private Stat garnetCrystalDamageBonus;

    private Stat amethystCrystalSetDamageMultiplier;
    private Stat emeraldCrystalSetDamageMultiplier;
    private Stat garnetCrystalSetDamageMultiplier;
    private Stat allCreatureCrystalFullSetDamageMultiplier;

    /// <summary>
    /// The sum of all crystal counts, kept in step by AcquireCrystal, both reroll methods and
    /// LoadSaveGameData.
    /// </summary>
    public int TotalCrystalCount { get; private set; }

    public event System.Action<CrystalData> OnCrystalAcquired;

    /// <summary>
    /// Set-count snapshots written by UpdateSetCounts just before a count changes; CheckForSet
    /// takes differences against them.
    /// </summary>
    private int curFullSetCount; // lobster + krill + crab
    private int curTotalSetCount; // lobster + krill + crab
    private int curAmethyst; // krill
    private int curGarnet; // lobster
    private int curEmerald; // crab

    /// <summary>
    /// Holds each set type at most once until ResetNewAcquiredSets.
    /// </summary>
    private List<CrystalSetType> newAcquiredSets = new List<CrystalSetType>();

    public event System.Action OnNewSetCompleted;


    protected override void init()
    {
        base.init();

        // All seven stats start at amount 0 and get real amounts only when ReapplyStats runs.
        amethystCrystalDamageBonus = new Stat(Stat.Type.AllKrillCrystalBonusDamageIncrease, 0);
        emeraldCrystalDamageBonus = new Stat(Stat.Type.AllCrabCrystalBonusDamageIncrease, 0);
        garnetCrystalDamageBonus = new Stat(Stat.Type.AllLobsterCrystalBonusDamageIncrease, 0);

        amethystCrystalSetDamageMultiplier = new Stat(Stat.Type.AllKrillCrystalSetDamageMultiplierIncrease, 0);
        emeraldCrystalSetDamageMultiplier = new Stat(Stat.Type.AllCrabCrystalSetDamageMultiplierIncrease, 0);
        garnetCrystalSetDamageMultiplier = new Stat(Stat.Type.AllLobsterCrystalSetDamageMultiplierIncrease, 0);
        allCreatureCrystalFullSetDamageMultiplier = new Stat(Stat.Type.AllCreatureCrystalFullSetDamageMultiplierIncrease, 0);
    }

    /// <summary>
    /// Calling Load twice throws, because Dictionary.Add rejects the indices already present.
    /// </summary>
    public void Load()
    {
        crystalsByType.Add(CrystalType.Amethyst, new CrystalData[10]);
        crystalsByType.Add(CrystalType.Emerald, new CrystalData[10]);
        crystalsByType.Add(CrystalType.Garnet, new CrystalData[10]);

        for (int i = 0; i < 10; i++)
        {
            // The index is base plus position, e.g. i = 4 gives crystal 105.
            int krillCrystalDataIndex = 101;
            CrystalData newData = new CrystalData()
            {
                crystalIndex = krillCrystalDataIndex + i,
                crystalType = CrystalType.Amethyst
            };

            crystalSpritesByIndex.Add(newData.crystalIndex, amethystCrystalSprites[i]);
            crystalsByIndex.Add(krillCrystalDataIndex + i, newData);
            crystalsByType[CrystalType.Amethyst][i] = newData;

            allCrystalsList.Add(newData);
        }

        for (int i = 0; i < 10; i++)
        {
            int crabCrystalDataIndex = 201;
            CrystalData newData = new CrystalData()
            {
                crystalIndex = crabCrystalDataIndex + i,
                crystalType = CrystalType.Emerald
            };

            crystalSpritesByIndex.Add(newData.crystalIndex, emeraldCrystalSprites[i]);
            crystalsByIndex.Add(crabCrystalDataIndex + i, newData);
            crystalsByType[CrystalType.Emerald][i] = newData;

            allCrystalsList.Add(newData);
        }

        for (int i = 0; i < 10; i++)
        {
            int lobsterCrystalDataIndex = 301;
            CrystalData newData = new CrystalData()
            {
                crystalIndex = lobsterCrystalDataIndex + i,
                crystalType = CrystalType.Garnet
            };

            crystalSpritesByIndex.Add(newData.crystalIndex, garnetCrystalSprites[i]);
            crystalsByIndex.Add(lobsterCrystalDataIndex + i, newData);
            crystalsByType[CrystalType.Garnet][i] = newData;

            allCrystalsList.Add(newData);
        }

        TotalCrystalCount = 0;

        // GetSaveGameData and LoadSaveGameData below are this object's side of the "Crystal"
        // registration.
        SaveGameSystem.Instance.RegisterSaveGameData("Crystal", this);

        // GetCrystalBonusDamageStatAmount reads CrystalDamageIncrease, so a change to it needs the
        // bonus amounts recomputed.
        MonoSingleton<GlobalStatSystem>.Instance.OnStatsChanged += GlobalStatSystemStatsChangedHandler;

        // Every count is still zero here, so every snapshot starts at 0.
        UpdateSetCounts();
    }

    private void GlobalStatSystemStatsChangedHandler(Stat.Type statType)
    {
        if (statType == Stat.Type.CrystalDamageIncrease)
        {
            ReapplyStats();
        }
    }

    /// <summary>
    /// Returns the live array, not a copy, so writing to its entries changes manager state. An
    /// unknown type gives an empty array.
    /// </summary>
    public CrystalData[] GetCrystalDataByType(CrystalType type)
    {
        CrystalData[] datas;

        if (crystalsByType.ContainsKey(type))
        {
            datas = crystalsByType[type];
        }
        else
        {
            datas = new CrystalData[0];
        }

        return datas;
    }

    /// <summary>
    /// An unknown index gives the default value of tk2dSpriteData.
    /// </summary>
    public tk2dSpriteData GetCrystalSprite(int crystalIndex)
    {
        if (crystalSpritesByIndex.ContainsKey(crystalIndex))
        {
            return crystalSpritesByIndex[crystalIndex];
        }

        return default(tk2dSpriteData);
    }

    public tk2dSpriteData GetCrystalSprite(CrystalData crystalData)
    {
        // A null crystalData throws here.
        return GetCrystalSprite(crystalData.crystalIndex);
    }

    /// <summary>
    /// Picks a crystal by weight and returns a new object with only type and index set. It changes
    /// no state, so the caller still has to pass the result to AcquireCrystal.
    /// </summary>
    public CrystalData GetRandomNewCrystal()
    {
        List<int> crystalCounts = new List<int>();
        // Both lists and weights are filled in the same enumeration order, so position i refers to
        // the same crystal in all three.
        List<int> unlockedCrystalIndices = new List<int>(crystalsByIndex.Count);
        int[] weights = new int[crystalsByIndex.Count];

        foreach (var kvp in crystalsByIndex)
        {
            crystalCounts.Add(kvp.Value.crystalCount);
            unlockedCrystalIndices.Add(kvp.Value.crystalIndex);
        }

        // Throws when crystalsByIndex is empty, as it is before Load.
        int minCount = crystalCounts[0];

        for (int i = 1; i < crystalCounts.Count; i++)
        {
            if (crystalCounts[i] < minCount)
            {
                minCount = crystalCounts[i];
            }
        }

        // The cap is three times one more than the lowest count. With a lowest count of 0 the cap
        // is 3: crystals at 3 or more get weight 0, crystals at 2 get 5 and the rest get 10. With
        // a lowest count of 1 the cap is 6. For non-negative counts the lowest crystal is always
        // below the cap, so at least one weight is nonzero.
        int currentTierRequirement = (minCount + 1) * 3;

        for (int i = 0; i < crystalCounts.Count; i++)
        {
            if (crystalCounts[i] >= currentTierRequirement)
            {
                // Not available now (maxed out)
                weights[i] = 0;
            }
            else if (crystalCounts[i] == currentTierRequirement - 1)	// two to three
            {
                weights[i] = 5;
            }
            else
            {
                weights[i] = 10;
            }
        }

        // The result is used as a key into crystalsByIndex, so it is treated as a crystal index
        // and not as a list position.
        int randomIndex = RandomEx.WeightedChoice(unlockedCrystalIndices, weights);

        return new CrystalData()
        {
            crystalType = crystalsByIndex[randomIndex].crystalType,
            crystalIndex = crystalsByIndex[randomIndex].crystalIndex
        };
    }

    /// <summary>
    /// Must run before a count changes, so that CheckForSet can measure what the change completed.
    /// </summary>
    private void UpdateSetCounts()
    {
        curFullSetCount = GetCrystalFullSetCount();
        curTotalSetCount = GetTotalCrystalSetCount();
        curAmethyst = GetCrystalSetCount(CrystalType.Amethyst);
        curGarnet = GetCrystalSetCount(CrystalType.Garnet);
        curEmerald = GetCrystalSetCount(CrystalType.Emerald);
    }

    /// <summary>
    /// Acts only when the total set count rose. It then tags each type whose set count rose, and
    /// tags Full when the lowest of the three set counts rose. For example, nine amethysts at 1 and
    /// one at 0 give a set count of 0; acquiring the missing one raises it to 1 and tags Amethyst.
    /// The event fires once per call, however many sets were tagged.
    /// </summary>
    private void CheckForSet()
    {
        int newTotalSetCount = GetTotalCrystalSetCount();

        if (newTotalSetCount > curTotalSetCount)
        {
            int changeAmethyst = GetCrystalSetCount(CrystalType.Amethyst) - curAmethyst;
            int changeGarnet = GetCrystalSetCount(CrystalType.Garnet) - curGarnet;
            int changeEmerald = GetCrystalSetCount(CrystalType.Emerald) - curEmerald;

            if (changeAmethyst > 0)
            {
                AddNewAquiredSet(CrystalSetType.Amethyst);
            }
            if (changeGarnet > 0)
            {
                AddNewAquiredSet(CrystalSetType.Garnet);
            }
            if (changeEmerald > 0)
            {
                AddNewAquiredSet(CrystalSetType.Emerald);
            }

            int newFullSetCount = GetCrystalFullSetCount();

            if (newFullSetCount > curFullSetCount)
            {
                AddNewAquiredSet(CrystalSetType.Full);
            }

            if (OnNewSetCompleted != null)
            {
                OnNewSetCompleted();
            }
        }
    }

    /// <summary>
    /// Indices not in crystalsByIndex are ignored without error. The order matters: the snapshot
    /// comes before the increment, stats are reapplied before the set check, and the event comes
    /// last with the stored record, not the argument.
    /// </summary>
    public void AcquireCrystal(CrystalData crystalData)
    {
        if (crystalsByIndex.ContainsKey(crystalData.crystalIndex))
        {
            // Update set completion states
            UpdateSetCounts();

            // Increments the stored record and leaves the argument's own count unchanged.
            crystalsByIndex[crystalData.crystalIndex].crystalCount++;
            crystalsByIndex[crystalData.crystalIndex].isNewCrystal = true;
            TotalCrystalCount++;

            ReapplyStats();

            // Queues the argument object itself, so these entries keep whatever field values the
            // caller set.
            newAcquiredCrystals.Add(crystalData);

            CheckForSet();

            if (OnCrystalAcquired != null)
            {
                OnCrystalAcquired(crystalsByIndex[crystalData.crystalIndex]);
            }
        }
    }

    /// <summary>
    /// Skips null entries. Each element runs its own stat reapply, set check and OnCrystalAcquired
    /// event. A null array throws.
    /// </summary>
    public void AcquireCrystal(CrystalData[] crystalsDataList)
    {
        for (int i = 0; i < crystalsDataList.Length; i++)
        {
            if (crystalsDataList[i] != null)
            {
                AcquireCrystal(crystalsDataList[i]);
            }
        }
    }

    public List<CrystalData> GetNewAcquiredCrystals()
    {
        // The list is a copy, but the CrystalData objects in it are shared with
        // newAcquiredCrystals.
        return new List<CrystalData>(newAcquiredCrystals);
    }

    public void ResetNewAcquiredCrystals()
    {
        newAcquiredCrystals.Clear();
    }

    private void AddNewAquiredSet(CrystalSetType crystalSetType)
    {
        if (!newAcquiredSets.Contains(crystalSetType))
        {
            newAcquiredSets.Add(crystalSetType);
        }
    }

    public List<CrystalSetType> GetNewAquiredSets()
    {
        return new List<CrystalSetType>(newAcquiredSets);
    }

    public void ResetNewAcquiredSets()
    {
        newAcquiredSets.Clear();
    }

    /// <summary>
    /// Each stat leaves GlobalStatSystem before its amount changes and is added back afterwards.
    /// This pattern repeats for the bonus stats, the per-type set multipliers and the full-set
    /// multiplier.
    /// </summary>
    public void ReapplyStats()
    {
        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(amethystCrystalDamageBonus);
        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(emeraldCrystalDamageBonus);
        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(garnetCrystalDamageBonus);

        amethystCrystalDamageBonus.amount = GetCrystalBonusDamageStatAmount(CrystalType.Amethyst);
        emeraldCrystalDamageBonus.amount = GetCrystalBonusDamageStatAmount(CrystalType.Emerald);
        garnetCrystalDamageBonus.amount = GetCrystalBonusDamageStatAmount(CrystalType.Garnet);

        MonoSingleton<GlobalStatSystem>.Instance.AddStat(amethystCrystalDamageBonus);
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(emeraldCrystalDamageBonus);
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(garnetCrystalDamageBonus);

        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(amethystCrystalSetDamageMultiplier);
        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(emeraldCrystalSetDamageMultiplier);
        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(garnetCrystalSetDamageMultiplier);

        amethystCrystalSetDamageMultiplier.amount = GetCrystalSetDamageMultiplier(CrystalType.Amethyst);
        emeraldCrystalSetDamageMultiplier.amount = GetCrystalSetDamageMultiplier(CrystalType.Emerald);
        garnetCrystalSetDamageMultiplier.amount = GetCrystalSetDamageMultiplier(CrystalType.Garnet);

        MonoSingleton<GlobalStatSystem>.Instance.AddStat(amethystCrystalSetDamageMultiplier);
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(emeraldCrystalSetDamageMultiplier);
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(garnetCrystalSetDamageMultiplier);

        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(allCreatureCrystalFullSetDamageMultiplier);
        allCreatureCrystalFullSetDamageMultiplier.amount = GetCrystalFullSetDamageMultiplier();
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(allCreatureCrystalFullSetDamageMultiplier);
    }

    /// <summary>
    /// The per-crystal value is cast to int after adding both increases, so fractions are
    /// truncated. For example, a total of 4 with a monthly increase of 25 and a crystal increase of
    /// 3 gives 12.5 + 3 = 15.5, which truncates to 15, for 4 × 15 = 60.
    /// </summary>
    public int GetCrystalBonusDamageStatAmount(CrystalType type)
    {
        CrystalData[] crystalDataList = GetCrystalDataByType(type);
        int total = 0;

        for (int i = 0; i < crystalDataList.Length; i++)
        {
            total += crystalDataList[i].crystalCount;
        }

        return total * (int)(10f * (1f + MonoSingleton<GlobalStatSystem>.Instance.MonthlySkillCrystalDamageIncrease / 100f) + MonoSingleton<GlobalStatSystem>.Instance.CrystalDamageIncrease);
    }

    /// <summary>
    /// Counts the distinct crystals of this type owned at least once, 0 to 10.
    /// </summary>
    public int GetCrystalSetActiveCount(CrystalType type)
    {
        CrystalData[] crystalDataList = GetCrystalDataByType(type);
        int totalActiveSlots = 0;

        for (int i = 0; i < crystalDataList.Length; i++)
        {
            if (crystalDataList[i].crystalCount > 0)
            {
                totalActiveSlots++;
            }
        }

        return totalActiveSlots;
    }

    /// <summary>
    /// A type's set count is the lowest count among its crystals. For example, nine at 2 and one at
    /// 1 give 1. An empty array, as returned before Load, throws on element 0.
    /// </summary>
    public int GetCrystalSetCount(CrystalType type)
    {
        CrystalData[] crystalDataList = GetCrystalDataByType(type);
        int lowest = crystalDataList[0].crystalCount;

        for (int i = 0; i < crystalDataList.Length; i++)
        {
            if (lowest > 
                crystalDataList[i].crystalCount)
            {
                lowest = crystalDataList[i].crystalCount;
            }
        }

        return lowest;
    }

    public int GetTotalCrystalSetCount()
    {
        return GetCrystalSetCount(CrystalType.Amethyst) +
            GetCrystalSetCount(CrystalType.Emerald) +
            GetCrystalSetCount(CrystalType.Garnet);
    }

    public int GetCrystalSetDamageMultiplier(CrystalType type)
    {
        return GetCrystalSetDamageMultiplier(GetCrystalSetCount(type));
    }

    /// <summary>
    /// Each set adds 5, so 3 sets give 15.
    /// </summary>
    public int GetCrystalSetDamageMultiplier(int setCount)
    {
        return setCount * 5;
    }

    /// <summary>
    /// Distinct crystals owned across all types, 0 to 30.
    /// </summary>
    public int GetCrystalFullSetActiveCount()
    {
        return GetCrystalSetActiveCount(CrystalType.Amethyst) +
                        GetCrystalSetActiveCount(CrystalType.Emerald) +
                        GetCrystalSetActiveCount(CrystalType.Garnet);
    }

    public int GetCrystalFullSetTotal()
    {
        // Is 30 once Load has run.
        return crystalsByIndex.Count;
    }

    public int GetCrystalFullSetCount()
    {
        // Full sets are limited by the weakest type. For example, set counts of 2, 3 and 1 give 1.
        return Mathf.Min(GetCrystalSetCount(CrystalType.Amethyst), GetCrystalSetCount(CrystalType.Emerald), GetCrystalSetCount(CrystalType.Garnet));
    }

    public int GetCrystalFullSetDamageMultiplier()
    {
        return GetCrystalFullSetDamageMultiplier(GetCrystalFullSetCount());
    }

    public int GetCrystalFullSetDamageMultiplier(int setCount)
    {
        return setCount * 5;
    }

    /// <summary>
    /// Clears the flags on the stored records only; newAcquiredCrystals is left unchanged.
    /// </summary>
    public void UnsetAllNewCrystals()
    {
        foreach (KeyValuePair<int, CrystalData> kvp in crystalsByIndex)
        {
            kvp.Value.isNewCrystal = false;
        }
    }

    /// <summary>
    /// Only recomputes stat amounts from the current counts; no count is changed.
    /// </summary>
    public void PrestigeReset()
    {
        ReapplyStats();
    }

    /// <summary>
    /// Returns every crystal tied for the highest count, in allCrystalsList order: Amethyst, then
    /// Emerald, then Garnet, each by rising index. For example, counts of 3, 5 and 5 return the two
    /// crystals at 5. Before Load the result is empty.
    /// </summary>
    public CrystalData[] GetMaxCrystals()
    {
        List<CrystalData> maxCrystalList = new List<CrystalData>();
        int maxCrystalCount = 0;

        for (int i = 0; i < allCrystalsList.Count; i++)
        {
            CrystalData crystalData = allCrystalsList[i];

            // The first crystal seeds the maximum, so the starting value of 0 never takes part in
            // a comparison.
            if (maxCrystalList.Count == 0)
            {
                maxCrystalCount = crystalData.crystalCount;
                maxCrystalList.Add(crystalData);
            }
            else
            {
                if (crystalData.crystalCount > maxCrystalCount)
                {
                    maxCrystalList.Clear();

                    maxCrystalCount = crystalData.crystalCount;
                    maxCrystalList.Add(crystalData);
                }
                else if (crystalData.crystalCount == maxCrystalCount)
                {
                    maxCrystalList.Add(crystalData);
                }
            }
        }

        return maxCrystalList.ToArray();
    }

    /// <summary>
    /// The mirror of GetMaxCrystals, returning every crystal tied for the lowest count.
    /// </summary>
    public CrystalData[] GetMinCrystals()
    {
        List<CrystalData> minCrystalList = new List<CrystalData>();
        int minCrystalCount = 0;

        for (int i = 0; i < allCrystalsList.Count; i++)
        {
            CrystalData crystalData = allCrystalsList[i];

            if (minCrystalList.Count == 0)
            {
                minCrystalCount = crystalData.crystalCount;
                minCrystalList.Add(crystalData);
            }
            else
            {
                if (crystalData.crystalCount < minCrystalCount)
                {
                    minCrystalList.Clear();

                    minCrystalCount = crystalData.crystalCount;
                    minCrystalList.Add(crystalData);
                }
                else if (crystalData.crystalCount == minCrystalCount)
                {
                    minCrystalList.Add(crystalData);
                }
            }
        }

        return minCrystalList.ToArray();
    }

    public void RerollMaxCrystalToRandom(CrystalData[] maxCrystals, out CrystalData maxCrystalUsed, out CrystalData randomCrystalAcquired)
    {
        // Cloning makes the out values copies, so maxCrystalUsed keeps the count from before the
        // decrement below.
        maxCrystalUsed = RandomEx.Choice(maxCrystals).Clone();
        do
        {
            // Draws from all thirty crystals and redraws until the index differs from the one
            // being spent.
            randomCrystalAcquired = RandomEx.Choice(allCrystalsList).Clone();
        } while (randomCrystalAcquired.crystalIndex == maxCrystalUsed.crystalIndex);

        // The decrement runs before AcquireCrystal, so that call's set snapshot already reflects
        // the lowered count, and the total drops with it as AcquireCrystal raises it again.
        // Nothing stops the count going below zero.
        crystalsByIndex[maxCrystalUsed.crystalIndex].crystalCount--;
        TotalCrystalCount--;
        AcquireCrystal(randomCrystalAcquired);
    }

    /// <summary>
    /// Unlike the random reroll, the two picks are not forced to differ. If both land on the same
    /// crystal, the decrement and the acquisition cancel out, but that crystal is still flagged new
    /// and queued.
    /// </summary>
    public void RerollMaxCrystalToMinCrystal(CrystalData[] maxCrystals, CrystalData[] minCrystals, out CrystalData maxCrystalUsed, out CrystalData minCrystalAcquired)
    {
        maxCrystalUsed = RandomEx.Choice(maxCrystals).Clone();
        minCrystalAcquired = RandomEx.Choice(minCrystals).Clone();

        crystalsByIndex[maxCrystalUsed.crystalIndex].crystalCount--;
        TotalCrystalCount--;
        AcquireCrystal(minCrystalAcquired);
    }

    public CrystalData GetCrystalDataByIndex(int crystalIndex)
    {
        if (crystalsByIndex.ContainsKey(crystalIndex))
        {
            return crystalsByIndex[crystalIndex];
        }

        // Unknown indices give null.
        return null;
    }

    /// <summary>
    /// The saved data is a JSON map from crystal index to count and new flag. Types are not stored,
    /// since Load rebuilds them from the indices.
    /// </summary>
    public string GetSaveGameData()
    {
        var saveData = new CrystalManagerSaveData();
        saveData.Crystals = new Dictionary<int, CrystalSaveData>();
        foreach (KeyValuePair<int, CrystalData> kvp in crystalsByIndex)
        {
            var crystalSaveData = new CrystalSaveData();
            crystalSaveData.Count = kvp.Value.crystalCount;
            crystalSaveData.New = kvp.Value.isNewCrystal;
            saveData.Crystals.Add(kvp.Key, crystalSaveData);
        }
        return JsonConvert.SerializeObject(saveData);
    }

    /// <summary>
    /// Saved indices unknown to crystalsByIndex are skipped. A crystal missing from the save keeps
    /// its current count but is left out of the freshly summed TotalCrystalCount. If the JSON has
    /// no Crystals map, the loop throws.
    /// </summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        CrystalManagerSaveData saveData = JsonConvert.DeserializeObject<CrystalManagerSaveData>(dataString);

        TotalCrystalCount = 0;

        foreach (KeyValuePair<int, CrystalSaveData> kvp in saveData.Crystals)
        {
            if (crystalsByIndex.ContainsKey(kvp.Key))
            {
                CrystalData data = crystalsByIndex[kvp.Key];
                data.crystalCount = kvp.Value.Count;
                data.isNewCrystal = kvp.Value.New;

                TotalCrystalCount += data.crystalCount;
            }
        }

        // Pushes the loaded counts into GlobalStatSystem. The set snapshots are not refreshed
        // here; AcquireCrystal takes a fresh snapshot before each change.
        ReapplyStats();
    }
}
