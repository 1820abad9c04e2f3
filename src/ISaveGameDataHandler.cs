/// <summary>
/// A part of the game whose data goes into the saved game under the key it registers with SaveGameSystem.
/// </summary>
public interface ISaveGameDataHandler
{
    string GetSaveGameData();

    /// <summary>versionNumber is the game data version the data was saved with.</summary>
    void LoadSaveGameData(int versionNumber, string dataString);
}
