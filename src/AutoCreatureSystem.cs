using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The queens: the player's auto creatures, each with the level it was upgraded to, kept in the saved game.
/// </summary>
public class AutoCreatureSystem : MonoSingleton<AutoCreatureSystem>, ISaveGameDataHandler
{
    private List<int> slotLevels = new List<int>();

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("AutoCreature", this);
    }

    public int GetTotalLevels()
    {
        int total = 0;
        foreach (int level in slotLevels)
        {
            total += level;
        }
        return total;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(slotLevels);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        slotLevels = JsonConvert.DeserializeObject<List<int>>(dataString);
    }
}
