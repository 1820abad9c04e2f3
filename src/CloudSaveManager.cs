using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the cloud-save server.
/// </summary>
public class CloudSaveManager : MonoSingleton<CloudSaveManager>
{
    /// <summary>The signed-in account's id; none until the player signs in.</summary>
    public string UserId { get; private set; }

    /// <summary>Sends the cheat attempts to the server; the callback gets the ones it kept.</summary>
    public void UploadCheatAttempts(List<string> cheatAttempts, Action<List<string>> callback)
    {
        List<string> uploaded = CloudSaveServer.UploadCheatAttempts(cheatAttempts);
        if (callback != null)
        {
            callback(uploaded);
        }
    }
}
