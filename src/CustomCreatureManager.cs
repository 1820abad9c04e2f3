using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The custom creatures: the player's own, unlocked with the co-op mode and built from parts, with its stats; the
/// creatures of the co-op helpers, built from the parts the server tells; and which events' skins were seen for sale,
/// so that they still show their price without a connection. The player's creature is kept in the saved game.
/// </summary>
public class CustomCreatureManager : MonoSingleton<CustomCreatureManager>, ISaveGameDataHandler
{
    private class SaveData
    {
        public bool IsUnlocked;
        /// <summary>The player's creature by part id: body, legs, left claw, right claw.</summary>
        public string[] Parts;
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

    public Dictionary<string, SkinCache> SkinCacheDict { get; private set; } = new Dictionary<string, SkinCache>();

    /// <summary>The player's creature was unlocked, loaded or rebuilt.</summary>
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

    private static CustomCreatureData CreateCustomCreatureData(string[] partIds)
    {
        CustomCreaturePartSettings[] parts = CustomCreatureSettings.Instance.parts;
        return new CustomCreatureData
        {
            bodyPartSettings = Array.Find(parts, part => part.id == partIds[0]),
            legsPartSettings = Array.Find(parts, part => part.id == partIds[1]),
            leftClawPartSettings = Array.Find(parts, part => part.id == partIds[2]),
            rightClawPartSettings = Array.Find(parts, part => part.id == partIds[3])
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
    }
}
