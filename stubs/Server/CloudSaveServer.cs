// Stand-in for the game's cloud-save server: in-process, keeping what the game uploads in a file under the
// persistent data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class CloudSaveServer
{
    public static string CheatAttemptsFile
    {
        get { return Path.Combine(Application.persistentDataPath, "CloudSaveServer", "CheatAttempts.json"); }
    }

    /// <summary>Keeps the attempts beside those uploaded before and answers with the ones it kept.</summary>
    public static List<string> UploadCheatAttempts(List<string> cheatAttempts)
    {
        List<string> kept = File.Exists(CheatAttemptsFile) ? JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(CheatAttemptsFile)) : new List<string>();
        kept.AddRange(cheatAttempts);
        Directory.CreateDirectory(Path.GetDirectoryName(CheatAttemptsFile));
        File.WriteAllText(CheatAttemptsFile, JsonConvert.SerializeObject(kept, Formatting.Indented));
        return new List<string>(cheatAttempts);
    }
}
