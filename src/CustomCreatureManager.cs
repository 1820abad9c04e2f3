using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The custom creatures: the player's own, unlocked with the co-op mode and built from parts, with its stats; the
/// creatures of the co-op helpers, built from the parts the server tells; and which events' skins were seen for sale,
/// so that they still show their price without a connection; the parts the player has acquired, of which the
/// collection's sets are made. The player's creature and parts are kept in the saved game.
/// </summary>
public class CustomCreatureManager : MonoSingleton<CustomCreatureManager>, ISaveGameDataHandler
{
    private class SaveData
    {
        public bool IsUnlocked;
        /// <summary>The player's creature by part key: body, legs, left claw, right claw.</summary>
        public string[] Parts;
        /// <summary>How many of each part the player has, by part key.</summary>
        public Dictionary<string, int> PartLevels = new Dictionary<string, int>();
    }

    private SaveData data = new SaveData();

    private CustomCreatureSlot playerCustomCreatureSlot;

    public Dictionary<string, SkinCache> SkinCacheDict { get; private set; } = new Dictionary<string, SkinCache>();

    /// <summary>The player's creature was unlocked or rebuilt.</summary>
    public event Action PlayerCustomCreatureUpdated;

    protected override void init()
    {
        base.init();
        playerCustomCreatureSlot = new CustomCreatureSlot(CustomCreatureSettings.Instance.baseSetting);
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("CustomCreature", this);
    }

    public bool HasUnlockedCustomCreature
    {
        get { return data.IsUnlocked; }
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
        return Array.FindAll(CustomCreatureSettings.Instance.parts, part => part.rarity == rarity).Choice();
    }

    /// <summary>The player gets one more of the part; each whole set it makes counts for this chest.</summary>
    public void AcquireNewPart(CustomCreaturePartSettings part)
    {
        int wholeSets = GetNoOfAllSets();
        AcquirePart(part.shortKey);
        ThisChestNewSetCount += GetNoOfAllSets() - wholeSets;
    }

    private void AcquirePart(string partKey)
    {
        int level;
        data.PartLevels.TryGetValue(partKey, out level);
        data.PartLevels[partKey] = level + 1;
    }

    private int GetNoOfAllSets()
    {
        int count = 0;
        foreach (CreatureSet set in CustomCreatureSettings.Instance.creatureSetList)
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

    public void AddForSaleSkinCache(string eventCode)
    {
        SkinCacheDict[eventCode] = new SkinCache(eventCode, false);
    }

    /// <summary>The player gets their creature; the first time, it is built from the starter parts.</summary>
    public void UnlockPlayerCustomCreature()
    {
        data.IsUnlocked = true;
        if (data.Parts == null)
        {
            data.Parts = (string[])CustomCreatureSettings.Instance.starterParts.Clone();
        }
        PlayerCustomCreatureData = CreateCustomCreatureData(data.Parts);
        PlayerCustomCreatureUpdated?.Invoke();
    }

    /// <summary>Builds a helper's creature from the parts the server told.</summary>
    public void InitNewCoopHelper(CoopManager.CoopHelper coopHelper)
    {
        coopHelper.CustomCreatureData = CreateCustomCreatureData(coopHelper.CreatureParts);
    }

    private static CustomCreatureData CreateCustomCreatureData(string[] partKeys)
    {
        CustomCreaturePartSettings[] parts = CustomCreatureSettings.Instance.parts;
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
    }
}
