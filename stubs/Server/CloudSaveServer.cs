// Stand-in for the game's cloud-save server: in-process, keeping what the game uploads in a file under the
// persistent data folder, and the accounts with the sign-ins linked to each in CloudSaveServer/Accounts.json there, or
// in the file the CLOUD_SAVE_ACCOUNTS setting names, where games with other persistent data folders meet.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class CloudSaveServer
{
    public class Account
    {
        public string UserId;
        public string Username;
        /// <summary>The sign-in services' account ids, by service.</summary>
        public Dictionary<string, string> Linked = new Dictionary<string, string>();
    }

    public static string AccountsFile
    {
        get
        {
            string file = Environment.GetEnvironmentVariable("CLOUD_SAVE_ACCOUNTS");
            return string.IsNullOrEmpty(file) ? Path.Combine(Application.persistentDataPath, "CloudSaveServer", "Accounts.json") : file;
        }
    }

    private static List<Account> ReadAccounts()
    {
        return File.Exists(AccountsFile) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(AccountsFile)) : new List<Account>();
    }

    private static void WriteAccounts(List<Account> accounts)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(AccountsFile));
        File.WriteAllText(AccountsFile, JsonConvert.SerializeObject(accounts, Formatting.Indented));
    }

    private static Account FindLinked(List<Account> accounts, string service, string serviceAccountId)
    {
        return accounts.Find(account => account.Linked.TryGetValue(service, out string id) && id == serviceAccountId);
    }

    /// <summary>The account that the service's account is linked to; a new one linked to it if there is none.</summary>
    public static Account SignIn(string service, string serviceAccountId)
    {
        List<Account> accounts = ReadAccounts();
        Account account = FindLinked(accounts, service, serviceAccountId);
        if (account == null)
        {
            string userId = (100001 + accounts.Count).ToString();
            account = new Account { UserId = userId, Username = "user" + userId };
            account.Linked[service] = serviceAccountId;
            accounts.Add(account);
            WriteAccounts(accounts);
        }
        return account;
    }

    /// <summary>Links the service's account to the user's; refused (null) when it is linked to another account.</summary>
    public static Account Link(string userId, string service, string serviceAccountId)
    {
        List<Account> accounts = ReadAccounts();
        Account linked = FindLinked(accounts, service, serviceAccountId);
        Account account = accounts.Find(candidate => candidate.UserId == userId);
        if (account == null || (linked != null && linked.UserId != userId))
        {
            return null;
        }
        account.Linked[service] = serviceAccountId;
        WriteAccounts(accounts);
        return account;
    }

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
