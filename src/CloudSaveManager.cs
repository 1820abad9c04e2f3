using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's side of the cloud-save server: the account the player signs in to with the game service or Facebook,
/// the other sign-in linked to it, and whether cloud saving is on. The session is kept in the device's settings, so it
/// outlasts the local saved game.
/// </summary>
public class CloudSaveManager : MonoSingleton<CloudSaveManager>
{
    public enum CloudResult
    {
        SUCCESS,
        NO_INTERNET,
        REQUIRE_RESTART,
        ACCOUNT_ALREADY_LINKED,
        ERROR
    }

    private const string GAME_SERVICE = "GameService";
    private const string FACEBOOK = "Facebook";
    private const string SESSION_KEY = "CloudSaveSession";

    private class Session
    {
        public string UserId;
        public string Username;
        public Dictionary<string, string> Linked = new Dictionary<string, string>();
        public bool CloudSaveEnabled;
    }

    private Session session;

    protected override void init()
    {
        base.init();
        session = JsonConvert.DeserializeObject<Session>(PlayerPrefs.GetString(SESSION_KEY, "{}"));
    }

    /// <summary>The signed-in account's id; none until the player signs in.</summary>
    public string UserId
    {
        get { return session.UserId; }
    }

    public string Username
    {
        get { return session.Username; }
    }

    public bool IsUserLoggedIn
    {
        get { return !string.IsNullOrEmpty(UserId); }
    }

    public bool IsUserGameServiceLinked
    {
        get { return session.Linked.ContainsKey(GAME_SERVICE); }
    }

    public bool IsUserFacebookLinked
    {
        get { return session.Linked.ContainsKey(FACEBOOK); }
    }

    /// <summary>The game service account linked to the signed-in account.</summary>
    public string UserGameServiceId
    {
        get { return IsUserGameServiceLinked ? session.Linked[GAME_SERVICE] : string.Empty; }
    }

    public bool IsCloudSaveEnabled
    {
        get { return session.CloudSaveEnabled; }
        set
        {
            session.CloudSaveEnabled = value;
            SaveSession();
        }
    }

    public void LoginWithGameService(Action<CloudResult> callback)
    {
        SignInWithGameService((accountId, result) => Complete(result == CloudResult.SUCCESS ? CloudSaveServer.SignIn(GAME_SERVICE, accountId) : null, result, callback));
    }

    public void LinkWithGameService(Action<CloudResult> callback)
    {
        SignInWithGameService((accountId, result) => Complete(result == CloudResult.SUCCESS ? CloudSaveServer.Link(UserId, GAME_SERVICE, accountId) : null, result, callback));
    }

    public void LoginWithFacebook(Action<CloudResult> callback)
    {
        SignInWithFacebook((accountId, result) => Complete(result == CloudResult.SUCCESS ? CloudSaveServer.SignIn(FACEBOOK, accountId) : null, result, callback));
    }

    public void LinkWithFacebook(Action<CloudResult> callback)
    {
        SignInWithFacebook((accountId, result) => Complete(result == CloudResult.SUCCESS ? CloudSaveServer.Link(UserId, FACEBOOK, accountId) : null, result, callback));
    }

    public void Logout(Action<CloudResult> callback)
    {
        session = new Session();
        SaveSession();
        callback(CloudResult.SUCCESS);
    }

    private void SignInWithGameService(Action<string, CloudResult> callback)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            callback(null, CloudResult.NO_INTERNET);
            return;
        }
        GameAgent.Instance.login(isSuccess => callback(GameAgent.Instance.getAccountId(), isSuccess ? CloudResult.SUCCESS : CloudResult.ERROR));
    }

    private void SignInWithFacebook(Action<string, CloudResult> callback)
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            callback(null, CloudResult.NO_INTERNET);
            return;
        }
        FacebookAgent.Login(accountId => callback(accountId, CloudResult.SUCCESS));
    }

    /// <summary>A sign-in or link the server answered: its account becomes the session; a link it refused is one
    /// linked to another account.</summary>
    private void Complete(CloudSaveServer.Account account, CloudResult result, Action<CloudResult> callback)
    {
        if (result == CloudResult.SUCCESS && account == null)
        {
            result = CloudResult.ACCOUNT_ALREADY_LINKED;
        }
        if (account != null)
        {
            session.UserId = account.UserId;
            session.Username = account.Username;
            session.Linked = account.Linked;
            SaveSession();
        }
        callback(result);
    }

    private void SaveSession()
    {
        PlayerPrefs.SetString(SESSION_KEY, JsonConvert.SerializeObject(session));
    }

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
