using Newtonsoft.Json;

/// <summary>
/// The skill tree's currency as far as the shop gives it: the skill points the player holds, kept in the saved game.
/// </summary>
public class SkillManager : MonoSingleton<SkillManager>, ISaveGameDataHandler
{
    private class SaveData
    {
        public int SkillPoints;
    }

    private SaveData data = new SaveData();

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Skill", this);
    }

    public void AddSkillPoints(int amount)
    {
        data.SkillPoints += amount;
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
