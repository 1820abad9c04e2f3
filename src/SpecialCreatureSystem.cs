using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The special creatures, such as the Evmevan crab, which the player gets from the shop, and the special skins bought
/// for them. Which are unlocked is kept in the saved game.
/// </summary>
public class SpecialCreatureSystem : MonoSingleton<SpecialCreatureSystem>, ISaveGameDataHandler
{
    public enum CreatureType
    {
        EvmevanCrab
    }

    private class SaveData
    {
        public List<CreatureType> Unlocked = new List<CreatureType>();
        public List<string> SpecialSkins = new List<string>();
    }

    private readonly Dictionary<CreatureType, SpecialCreatureSlot> slots = new Dictionary<CreatureType, SpecialCreatureSlot>();
    private SaveData data = new SaveData();

    protected override void init()
    {
        base.init();
        slots[CreatureType.EvmevanCrab] = new SpecialCreatureSlot(CreatureSettings.Instance.evmevanCrabSetting);
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("SpecialCreature", this);
    }

    public SpecialCreatureSlot GetCreatureSlotByCreatureType(CreatureType type)
    {
        return slots[type];
    }

    public void UnlockCreatureSlot(CreatureType type)
    {
        slots[type].Unlock();
    }

    public bool CheckHasEvmevanCrabs()
    {
        return !slots[CreatureType.EvmevanCrab].IsLocked;
    }

    public void UnlockSpecialSkins(string skinName)
    {
        if (!data.SpecialSkins.Contains(skinName))
        {
            data.SpecialSkins.Add(skinName);
        }
    }

    public bool HasSpecialSkins(string skinName)
    {
        return data.SpecialSkins.Contains(skinName);
    }

    public string GetSaveGameData()
    {
        data.Unlocked = new List<CreatureType>();
        foreach (KeyValuePair<CreatureType, SpecialCreatureSlot> slot in slots)
        {
            if (!slot.Value.IsLocked)
            {
                data.Unlocked.Add(slot.Key);
            }
        }
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
        data.Unlocked.ForEach(UnlockCreatureSlot);
    }
}
