/*
 * Builds one slot per special creature when the singleton initialises, hooks each slot's stat
 * changes to the formula calculations, and answers lookups, unlocks and skin queries by creature
 * type. Load registers the system with the save game system under "SpecialCreature".
 * GetSaveGameData writes each slot's unlocked flag, skin list and selected skin as JSON keyed by
 * creature type. LoadSaveGameData replays that data onto the slots built by init, which must have
 * run first because loading indexes CreatureSlots.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The special creatures, such as the Evmevan crab, which the player gets from the shop, and their skins. Which are
/// unlocked, and each one's skins and chosen skin, are kept in the saved game.
/// </summary>
public class SpecialCreatureSystem : MonoSingleton<SpecialCreatureSystem>, ISaveGameDataHandler
{
    public enum CreatureType
    {
        EvmevanCrab
    }

    /// <summary>
    /// The per-slot JSON shape: Newtonsoft writes these public fields under their names, so
    /// renaming one changes the keys that older saves were written with.
    /// </summary>
    private class SlotSaveData
    {
        public bool Unlocked;
        public List<string> Skins;
        public string Selected;
    }

    public Dictionary<CreatureType, SpecialCreatureSlot> CreatureSlots { get; private set; }

    protected override void init()
    {
        base.init();
        CreatureSlots = new Dictionary<CreatureType, SpecialCreatureSlot>
        {
            { CreatureType.EvmevanCrab, new SpecialCreatureSlot(CreatureSettings.Instance.evmevanCrabSetting) }
        };
        foreach (SpecialCreatureSlot slot in CreatureSlots.Values)
        {
            // Subscribing and then calling once gives each slot computed stats from the start and
            // again on every later change.
            slot.OnStatsChanged += FormulaCalculations.CalculateCreatureStats;
            FormulaCalculations.CalculateCreatureStats(slot);
        }
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("SpecialCreature", this);
    }

    public SpecialCreatureSlot GetCreatureSlotByCreatureType(CreatureType type)
    {
        // The dictionary indexer throws KeyNotFoundException for a type with no slot; init adds
        // only EvmevanCrab.
        return CreatureSlots[type];
    }

    public void UnlockCreatureSlot(CreatureType type)
    {
        CreatureSlots[type].Unlock();
    }

    public bool CheckHasEvmevanCrabs()
    {
        return !CreatureSlots[CreatureType.EvmevanCrab].IsLocked;
    }

    /// <summary>A skin bought for the Evmevan crab.</summary>
    public void UnlockSpecialSkins(string skinName)
    {
        CreatureSlots[CreatureType.EvmevanCrab].UnlockSkin(skinName);
    }

    public bool HasSpecialSkins(string skinName)
    {
        return CreatureSlots[CreatureType.EvmevanCrab].UnlockedSkins.Contains(skinName);
    }

    public string GetSaveGameData()
    {
        Dictionary<CreatureType, SlotSaveData> data = new Dictionary<CreatureType, SlotSaveData>();
        foreach (KeyValuePair<CreatureType, SpecialCreatureSlot> slot in CreatureSlots)
        {
            // Skins refers to the slot's own list, but it is serialized straight away below.
            data[slot.Key] = new SlotSaveData { Unlocked = !slot.Value.IsLocked, Skins = slot.Value.UnlockedSkins, Selected = slot.Value.SelectedSkin };
        }
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        // Skins are added first, then the selected one is set, and the unlock comes last.
        // UnlockSkin ignores a name already present, so the first skin the slot's constructor
        // gives is not doubled. A saved creature type with no slot here makes the indexer throw.
        foreach (KeyValuePair<CreatureType, SlotSaveData> saved in JsonConvert.DeserializeObject<Dictionary<CreatureType, SlotSaveData>>(dataString))
        {
            SpecialCreatureSlot slot = CreatureSlots[saved.Key];
            saved.Value.Skins.ForEach(slot.UnlockSkin);
            slot.SelectSkin(saved.Value.Selected);
            if (saved.Value.Unlocked)
            {
                slot.Unlock();
            }
        }
    }
}
