using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The evolutions collected for each creature slot, kept in the saved game, against how many each slot has.
/// </summary>
public class EvolutionManager : MonoSingleton<EvolutionManager>, ISaveGameDataHandler
{
    public int[] slotTotalEvolutionCounts;

    private Dictionary<int, int> slotEvolutionCounts = new Dictionary<int, int>();

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Evolution", this);
    }

    public int GetSlotEvolutionCount(int slot)
    {
        int count;
        slotEvolutionCounts.TryGetValue(slot, out count);
        return count;
    }

    public int GetSlotTotalEvolutionCount(int slot)
    {
        return slotTotalEvolutionCounts[slot];
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(slotEvolutionCounts);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        slotEvolutionCounts = JsonConvert.DeserializeObject<Dictionary<int, int>>(dataString);
    }
}
