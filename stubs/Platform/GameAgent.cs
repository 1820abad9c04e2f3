// Stand-in for the native bridge to the platform's game service sign-in: signing in gives this device's game service
// account, the one the GAME_SERVICE_ACCOUNT setting names, else one made for this persistent data folder; the account
// and whether it is signed in are kept in GameAgent/Account.json there, so a sign-in holds on later starts.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class GameAgent
{
    private class AccountData
    {
        public string AccountId;
        public bool SignedIn;
    }

    public static GameAgent Instance { get; } = new GameAgent();

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameAgent", "Account.json"); }
    }

    private static AccountData Read()
    {
        AccountData data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<AccountData>(File.ReadAllText(FilePath)) : new AccountData { AccountId = "gs-" + Guid.NewGuid().ToString("N").Substring(0, 8) };
        string setting = Environment.GetEnvironmentVariable("GAME_SERVICE_ACCOUNT");
        data.AccountId = string.IsNullOrEmpty(setting) ? data.AccountId : setting;
        return data;
    }

    public bool isLogined()
    {
        return Read().SignedIn;
    }

    /// <summary>The signed-in account's id; empty while signed out.</summary>
    public string getAccountId()
    {
        AccountData data = Read();
        return data.SignedIn ? data.AccountId : string.Empty;
    }

    /// <summary>Signs in; the callback tells whether it succeeded.</summary>
    public void login(Action<bool> callback)
    {
        AccountData data = Read();
        data.SignedIn = true;
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
        callback(true);
    }
}
