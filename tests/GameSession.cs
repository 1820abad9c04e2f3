using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, on a fresh scene with its own persistent data folder, and reads what the
/// screen shows and what the saved game holds.
/// </summary>
public static class GameSession
{
    public static string Folder { get; private set; }

    public static string SaveFile
    {
        get { return Path.Combine(Folder, "SaveGame.json"); }
    }

    /// <summary>A new game in a new folder; a saved game written first is loaded by the start.</summary>
    public static void Start(string savedGame = null)
    {
        EngineLoop.Clear();
        Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
        if (savedGame != null)
        {
            File.WriteAllText(SaveFile, savedGame);
        }
        Launch();
    }

    /// <summary>Quits the running game and starts it again on the same folder.</summary>
    public static void Restart()
    {
        EngineLoop.Quit();
        EngineLoop.Clear();
        Launch();
    }

    /// <summary>Quits, deletes the saved game and starts again on the same folder, as after a new install.</summary>
    public static void Reinstall()
    {
        EngineLoop.Quit();
        File.Delete(SaveFile);
        EngineLoop.Clear();
        Launch();
    }

    private static void Launch()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        EngineLoop.RunFrame();
    }

    /// <summary>A saved game holding each handler's data as the handler writes it.</summary>
    public static string SavedGame(params (string key, object data)[] parts)
    {
        JObject data = new JObject();
        foreach ((string key, object value) in parts)
        {
            data[key] = JsonConvert.SerializeObject(value);
        }
        return new JObject { ["Version"] = 52, ["Data"] = data }.ToString();
    }

    /// <summary>A touch on the game world at that screen point, as the player's touch command.</summary>
    public static void Touch(float x, float y)
    {
        Input.Touch(x, y);
        EngineLoop.Run(2 * EngineLoop.FrameTime);
    }

    public static void Wait(float seconds)
    {
        EngineLoop.Run(seconds);
    }

    public static string Screen
    {
        get { return PlayerScreen.Read(); }
    }

    public static void Tap(string path)
    {
        Assert.True(PlayerScreen.Tap(path), "nothing to tap at " + path);
    }

    /// <summary>Quits, as the player does, and reads one handler's part of the saved game.</summary>
    public static JToken Saved(string key)
    {
        EngineLoop.Quit();
        return JToken.Parse((string)JObject.Parse(File.ReadAllText(SaveFile))["Data"][key]);
    }
}
