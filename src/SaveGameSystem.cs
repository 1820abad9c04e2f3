using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The saved game: one file in the persistent data folder holding the game data version and each registered
/// handler's data under its key.
/// </summary>
public class SaveGameSystem : MonoSingleton<SaveGameSystem>
{
    private const string SAVE_FILE_NAME = "SaveGame.json";

    private class SaveFileData
    {
        public int Version;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
    }

    private Dictionary<string, ISaveGameDataHandler> handlers = new Dictionary<string, ISaveGameDataHandler>();

    /// <summary>The version that new saves are written with; handlers convert data saved with an older one.</summary>
    public int CurrentGameDataVersion
    {
        get { return 52; }
    }

    public bool IsSaveEnabled { get; set; } = true;

    /// <summary>Time.time when the game was last saved or loaded.</summary>
    public float LastSaveLoadTime { get; private set; }

    private string SaveFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME); }
    }

    public void RegisterSaveGameData(string key, ISaveGameDataHandler handler)
    {
        handlers[key] = handler;
    }

    public void SaveGame()
    {
        if (!IsSaveEnabled)
        {
            return;
        }
        SaveFileData saveFile = new SaveFileData { Version = CurrentGameDataVersion };
        foreach (KeyValuePair<string, ISaveGameDataHandler> kvp in handlers)
        {
            saveFile.Data[kvp.Key] = kvp.Value.GetSaveGameData();
        }
        File.WriteAllText(SaveFilePath, JsonConvert.SerializeObject(saveFile, Formatting.Indented));
        LastSaveLoadTime = Time.time;
    }

    /// <summary>Deletes the saved game from the device.</summary>
    public void ClearSaveData()
    {
        File.Delete(SaveFilePath);
    }

    /// <summary>Hands each registered handler its saved data and the version it was saved with. A missing or empty
    /// file leaves every handler as new.</summary>
    public void LoadGame()
    {
        LastSaveLoadTime = Time.time;
        SaveFileData saveFile = File.Exists(SaveFilePath) ? JsonConvert.DeserializeObject<SaveFileData>(File.ReadAllText(SaveFilePath)) : null;
        if (saveFile == null)
        {
            return;
        }
        foreach (KeyValuePair<string, ISaveGameDataHandler> kvp in handlers)
        {
            if (saveFile.Data.TryGetValue(kvp.Key, out string dataString))
            {
                kvp.Value.LoadSaveGameData(saveFile.Version, dataString);
            }
        }
    }
}
