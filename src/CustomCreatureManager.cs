using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The custom creatures: the player's own, unlocked with the co-op mode and built from parts, with its stats; the
/// creatures of the co-op helpers, built from the parts the server tells; the collection of the parts the player has,
/// whose whole sets raise all creatures' damage, and which sets got a new part since the collection was last seen; and
/// which events' skins were seen for sale, so that they still show their price without a connection. The player's
/// creature and collection are kept in the saved game.
/// </summary>
public class CustomCreatureManager : MonoSingleton<CustomCreatureManager>, ISaveGameDataHandler
{
    /// <summary>The damage bonus, in percent, each whole set of a rarity gives.</summary>
    public const int COMMON_SET_COLLECTION_BONUS = 5;
    public const int RARE_SET_COLLECTION_BONUS = 10;
    public const int LEGENDARY_SET_COLLECTION_BONUS = 20;

    private class SaveData
    {
        public bool IsUnlocked;
        /// <summary>The player's creature by part key: body, legs, left claw, right claw.</summary>
        public string[] Parts;
        /// <summary>How many of each part the player has, by part key.</summary>
        public Dictionary<string, int> PartLevels = new Dictionary<string, int>();
        /// <summary>The sets that got parts, by set key.</summary>
        public Dictionary<string, CreatureSetData> Sets = new Dictionary<string, CreatureSetData>();
    }

    /// <summary>Where a king crab's claws and legs sit on its body, for a body of each family.</summary>
    [Serializable]
    public class CustomCrabPoint
    {
        public Vector3 amethystClawsPosition;
        public Vector3 amethystLegsPosition;
        public Vector3 emeraldClawsPosition;
        public Vector3 emeraldLegsPosition;
        public Vector3 garnetClawsPosition;
        public Vector3 garnetLegsPosition;
    }

    public CustomCrabPoint customCrabPoint;

    private SaveData data = new SaveData();

    private CustomCreatureSlot playerCustomCreatureSlot;

    private readonly Stat setBonusStat = new Stat(Stat.Type.AllCreatureDamageIncrease, 0);

    /// <summary>The parts and the sets of the collection.</summary>
    public CustomCreatureSettings setData;

    public Dictionary<string, SkinCache> SkinCacheDict { get; private set; } = new Dictionary<string, SkinCache>();

    /// <summary>The player's creature was unlocked, loaded or rebuilt.</summary>
    public event Action PlayerCustomCreatureUpdated;

    /// <summary>A set got a new part.</summary>
    public event Action OnNewSetAcquired;

    protected override void init()
    {
        base.init();
        setData = CustomCreatureSettings.Instance;
        playerCustomCreatureSlot = new CustomCreatureSlot(setData.baseSetting);
        foreach (CreatureSet set in setData.creatureSetList)
        {
            set.creatureData = CreateCustomCreatureData(set.parts);
        }
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("CustomCreature", this);
    }

    public bool HasUnlockedCustomCreature
    {
        get { return data.IsUnlocked; }
    }

    public CustomCrabPoint GetCustomCrabPoint
    {
        get { return customCrabPoint; }
    }

    /// <summary>The player's creature; none before it is first unlocked.</summary>
    public CustomCreatureData PlayerCustomCreatureData { get; private set; }

    /// <summary>The player's creature's slot, its stats worked out for the co-op rank and bonuses of now.</summary>
    public CustomCreatureSlot PlayerCustomCreatureSlot
    {
        get
        {
            playerCustomCreatureSlot.CalculateStats(MonoSingleton<CoopManager>.Instance.PlayerLevel);
            return playerCustomCreatureSlot;
        }
    }

    /// <summary>The damage bonus, in percent, of the whole sets the player has: each gives its rarity's bonus.</summary>
    public int CurrentBonusSetDmg
    {
        get
        {
            int bonus = 0;
            foreach (CreatureSet set in setData.creatureSetList)
            {
                bonus += GetNoOfSet(set) * GetSetCollectionBonus(set.creatureData.bodyPartSettings.rarity);
            }
            return bonus;
        }
    }

    public void AddForSaleSkinCache(string eventCode)
    {
        SkinCacheDict[eventCode] = new SkinCache(eventCode, false);
    }

    /// <summary>The player gets their creature; the first time, it is built from the starter parts, which join the
    /// collection.</summary>
    public void UnlockPlayerCustomCreature()
    {
        data.IsUnlocked = true;
        if (data.Parts == null)
        {
            data.Parts = (string[])setData.starterParts.Clone();
            Array.ForEach(data.Parts, AcquirePart);
        }
        PlayerCustomCreatureData = CreateCustomCreatureData(data.Parts);
        PlayerCustomCreatureUpdated?.Invoke();
    }

    /// <summary>Puts the part on the player's creature at that place (body, legs, left claw, right claw).</summary>
    public void ChangePlayerCustomCreaturePart(int place, CustomCreaturePartSettings part)
    {
        data.Parts[place] = part.shortKey;
        PlayerCustomCreatureData = CreateCustomCreatureData(data.Parts);
        PlayerCustomCreatureUpdated?.Invoke();
    }

    /// <summary>Builds a helper's creature from the parts the server told.</summary>
    public void InitNewCoopHelper(CoopManager.CoopHelper coopHelper)
    {
        coopHelper.CustomCreatureData = CreateCustomCreatureData(coopHelper.CreatureParts);
    }

    /// <summary>Every part, by key, with how many the player has; a part of a set with something new is new.</summary>
    public Dictionary<string, CustomCreaturePartData> GetAllPartsDictionary()
    {
        Dictionary<string, CustomCreaturePartData> parts = new Dictionary<string, CustomCreaturePartData>();
        foreach (CustomCreaturePartSettings part in setData.parts)
        {
            int level;
            data.PartLevels.TryGetValue(part.shortKey, out level);
            bool isNew = setData.creatureSetList.Exists(set => Array.IndexOf(set.parts, part.shortKey) >= 0 && data.Sets.ContainsKey(set.shortKey) && data.Sets[set.shortKey].isNew);
            parts[part.shortKey] = new CustomCreaturePartData(part, level, isNew);
        }
        return parts;
    }

    /// <summary>The sets that got parts, by set key: whether something in them is new, and how many whole ones there
    /// are.</summary>
    public Dictionary<string, CreatureSetData> GetCreatureSetNoDict()
    {
        return data.Sets;
    }

    /// <summary>The collection has been seen: no set is new.</summary>
    public void ClearAllSetDataIsNew()
    {
        foreach (CreatureSetData set in data.Sets.Values)
        {
            set.isNew = false;
        }
    }

    /// <summary>One more of the part: each set it is in is new, and the set bonus is applied anew.</summary>
    private void AcquirePart(string partKey)
    {
        int level;
        data.PartLevels.TryGetValue(partKey, out level);
        data.PartLevels[partKey] = level + 1;
        foreach (CreatureSet set in setData.creatureSetList.FindAll(candidate => Array.IndexOf(candidate.parts, partKey) >= 0))
        {
            data.Sets[set.shortKey] = new CreatureSetData { shortKey = set.shortKey, isNew = true, noOfSet = GetNoOfSet(set) };
            OnNewSetAcquired?.Invoke();
        }
        ApplyStats();
    }

    /// <summary>The whole sets that the parts acquired since the last chest's draw have made.</summary>
    public int ThisChestNewSetCount { get; private set; }

    /// <summary>A random part, its rarity picked by the weights given (common, rare, legendary); a chest's draw starts
    /// its count of new sets.</summary>
    public CustomCreaturePartSettings GetRandomCustomCreaturePartSettings(int commonWeight, int rareWeight, int legendaryWeight)
    {
        ThisChestNewSetCount = 0;
        CustomCreaturePartSettings.Rarity rarity = RandomEx.WeightedChoice(
            new[] { CustomCreaturePartSettings.Rarity.Common, CustomCreaturePartSettings.Rarity.Rare, CustomCreaturePartSettings.Rarity.Legendary },
            new[] { commonWeight, rareWeight, legendaryWeight });
        return Array.FindAll(setData.parts, part => part.rarity == rarity).Choice();
    }

    /// <summary>The player gets one more of the part; each whole set it makes counts for this chest.</summary>
    public void AcquireNewPart(CustomCreaturePartSettings part)
    {
        int wholeSets = GetNoOfAllSets();
        AcquirePart(part.shortKey);
        ThisChestNewSetCount += GetNoOfAllSets() - wholeSets;
    }

    private int GetNoOfAllSets()
    {
        int count = 0;
        foreach (CreatureSet set in setData.creatureSetList)
        {
            count += GetNoOfSet(set);
        }
        return count;
    }

    /// <summary>The whole sets the parts make: as many as the scarcest part's count.</summary>
    private int GetNoOfSet(CreatureSet set)
    {
        int count = int.MaxValue;
        foreach (string partKey in set.parts)
        {
            int level;
            data.PartLevels.TryGetValue(partKey, out level);
            count = Math.Min(count, level);
        }
        return count;
    }

    private static int GetSetCollectionBonus(CustomCreaturePartSettings.Rarity rarity)
    {
        switch (rarity)
        {
            case CustomCreaturePartSettings.Rarity.Rare:
                return RARE_SET_COLLECTION_BONUS;
            case CustomCreaturePartSettings.Rarity.Legendary:
                return LEGENDARY_SET_COLLECTION_BONUS;
            default:
                return COMMON_SET_COLLECTION_BONUS;
        }
    }

    /// <summary>The whole sets' damage bonus, applied anew.</summary>
    public void ApplyStats()
    {
        MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(setBonusStat);
        setBonusStat.amount = CurrentBonusSetDmg;
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(setBonusStat);
    }

    private CustomCreatureData CreateCustomCreatureData(string[] partKeys)
    {
        CustomCreaturePartSettings[] parts = setData.parts;
        return new CustomCreatureData
        {
            bodyPartSettings = Array.Find(parts, part => part.shortKey == partKeys[0]),
            legsPartSettings = Array.Find(parts, part => part.shortKey == partKeys[1]),
            leftClawPartSettings = Array.Find(parts, part => part.shortKey == partKeys[2]),
            rightClawPartSettings = Array.Find(parts, part => part.shortKey == partKeys[3])
        };
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
        PlayerCustomCreatureData = data.Parts == null ? null : CreateCustomCreatureData(data.Parts);
        PlayerCustomCreatureUpdated?.Invoke();
        ApplyStats();
    }
}
