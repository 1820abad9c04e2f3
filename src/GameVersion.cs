using UnityEngine;

/// <summary>
/// The game's version, kept in the GameVersion asset under Resources.
/// </summary>
public class GameVersion : ScriptableObject
{
    private static GameVersion instance;

    public string version;

    public static GameVersion Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<GameVersion>("GameVersion");
            }
            return instance;
        }
    }

    /// <summary>The version as the player sees it, e.g. "v1.4.2".</summary>
    public string GetVersionString()
    {
        return "v" + version;
    }
}
