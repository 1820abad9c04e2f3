// Stand-in for the Facebook SDK behind the game's share and sign-in calls: a share prints its text; a sign-in gives
// this device's Facebook account, the one the FACEBOOK_ACCOUNT setting names, else one made for this persistent data
// folder and kept in Facebook/Account.txt there.
using System;
using System.IO;
using UnityEngine;

public static class FacebookAgent
{
    public static void Share(string text)
    {
        Console.WriteLine("Facebook share: " + text);
    }

    /// <summary>Signs in; the callback gets the account's id.</summary>
    public static void Login(Action<string> callback)
    {
        string setting = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");
        string file = Path.Combine(Application.persistentDataPath, "Facebook", "Account.txt");
        if (string.IsNullOrEmpty(setting) && !File.Exists(file))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "fb-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        }
        callback(string.IsNullOrEmpty(setting) ? File.ReadAllText(file) : setting);
    }
}
