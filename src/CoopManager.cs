using Newtonsoft.Json;

/// <summary>
/// The co-op mode's holdings as far as the shop gives them: the chests and the event chests waiting to be opened, kept
/// in the saved game.
/// </summary>
public class CoopManager : MonoSingleton<CoopManager>, ISaveGameDataHandler
{
    private class SaveData
    {
        public int Chests;
        public int EventChests;
    }

    private SaveData data = new SaveData();

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Coop", this);
    }

    public void AddChest(int amount)
    {
        data.Chests += amount;
    }

    public void AddEventChest(int amount)
    {
        data.EventChests += amount;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
    }
}
