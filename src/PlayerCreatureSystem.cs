using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The player's own creatures, one slot for each in the creature settings; the first, the crab, is there from the
/// start. Their levels are kept in the saved game.
/// </summary>
public class PlayerCreatureSystem : MonoSingleton<PlayerCreatureSystem>, ISaveGameDataHandler
{
    /// <summary>One of the player's creatures was upgraded by levels.</summary>
    public event Action OnCreatureLevelUpgraded;

    public List<CreatureSlot> CreatureSlots { get; private set; }

    /// <summary>Levels were bought for one of the player's crabs, as many as given.</summary>
    public event Action<int> OnPlayerCrabUpgraded;

    protected override void init()
    {
        base.init();
        CreatureSlots = new List<CreatureSlot>();
        foreach (CreatureSlotBaseSetting setting in CreatureSettings.Instance.playerCreatureSettings)
        {
            CreatureSlots.Add(new PlayerCreatureSlot(setting));
        }
        CreatureSlots[0].Unlock();
        CreatureSlots[0].SetLevel(1);
        // Final stats follow the slot's own stats and the global ones.
        foreach (CreatureSlot slot in CreatureSlots)
        {
            slot.OnStatsChanged += FormulaCalculations.CalculateCreatureStats;
            FormulaCalculations.CalculateCreatureStats(slot);
            slot.OnUpgraded += upgradedSlot => OnCreatureLevelUpgraded?.Invoke();
        }
        MonoSingleton<GlobalStatSystem>.Instance.OnStatsChanged += type => CreatureSlots.ForEach(FormulaCalculations.CalculateCreatureStats);
    }

    public void PlayerCrabUpgraded(int levels)
    {
        OnPlayerCrabUpgraded?.Invoke(levels);
    }

    public int GetCrabUpgradeLevel()
    {
        return CreatureSlots[0].Level;
    }

    /// <summary>A new run: every slot back to level 0, the crab to level 1.</summary>
    public void PrestigeReset()
    {
        foreach (CreatureSlot slot in CreatureSlots)
        {
            slot.Reset();
        }
        CreatureSlots[0].Unlock();
        CreatureSlots[0].SetLevel(1);
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("PlayerCreature", this);
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(CreatureSlots.ConvertAll(slot => slot.GetSaveGameData()));
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        List<string> slotData = JsonConvert.DeserializeObject<List<string>>(dataString);
        for (int i = 0; i < slotData.Count && i < CreatureSlots.Count; i++)
        {
            CreatureSlots[i].LoadSaveGameData(versionNumber, slotData[i]);
            CreatureSlots[i].TriggerStatsChanged();
        }
    }
}
