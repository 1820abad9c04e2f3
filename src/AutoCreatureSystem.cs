using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The queens: the player's auto creatures, one slot for each in the creature settings, kept in the saved game.
/// </summary>
public class AutoCreatureSystem : MonoSingleton<AutoCreatureSystem>, ISaveGameDataHandler
{
    public List<AutoCreatureSlot> CreatureSlots { get; private set; }

    protected override void init()
    {
        base.init();
        CreatureSlots = new List<AutoCreatureSlot>();
        foreach (AutoCreatureSlotSetting setting in CreatureSettings.Instance.autoCreatureSettings)
        {
            CreatureSlots.Add(new AutoCreatureSlot(setting));
        }
        // Final stats follow the slot's own stats and the global ones.
        foreach (AutoCreatureSlot slot in CreatureSlots)
        {
            slot.OnStatsChanged += FormulaCalculations.CalculateCreatureStats;
            FormulaCalculations.CalculateCreatureStats(slot);
        }
        MonoSingleton<GlobalStatSystem>.Instance.OnStatsChanged += type => CreatureSlots.ForEach(FormulaCalculations.CalculateCreatureStats);
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("AutoCreature", this);
    }

    public int GetTotalLevels()
    {
        int total = 0;
        foreach (AutoCreatureSlot slot in CreatureSlots)
        {
            total += slot.Level;
        }
        return total;
    }

    /// <summary>A new run: every queen locked again.</summary>
    public void PrestigeReset()
    {
        CreatureSlots.ForEach(slot => slot.Reset());
    }

    public void LearnNextSkill(AutoCreatureSlot slot)
    {
        slot.LearnNextSkill();
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(CreatureSlots.ConvertAll(slot => slot.GetSaveGameData()));
    }

    /// <summary>Each queen in the saved list, in order, with her stats calculated again.</summary>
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
