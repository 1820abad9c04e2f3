// Stand-in for the game's native plugin bridge. getAPKKeyHash answers with a hash of the running build, never the
// signing key's hash that the game checks for; a dialog box prints its text and answers OK.
using System;
using System.IO;
using System.Security.Cryptography;

public class PluginAgent
{
    public static readonly PluginAgent Instance = new PluginAgent();

    public void callDialogBox(string title, string message, string okText, Action okHandler)
    {
        Console.WriteLine("Dialog: " + title + ": " + message + " [" + okText + "]");
        okHandler();
    }

    public string getAPKKeyHash()
    {
        using (SHA1 sha1 = SHA1.Create())
        {
            return Convert.ToBase64String(sha1.ComputeHash(File.ReadAllBytes(typeof(PluginAgent).Assembly.Location)));
        }
    }
}
