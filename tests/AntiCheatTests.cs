/*
 * Checks how detected cheat attempts reach the cloud save server. Each test starts a session
 * through GameSession and lets game time pass with Wait. It then compares three lists: the
 * uploaded attempt names read from CloudSaveServer.CheatAttemptsFile, what PlayerSystem still
 * holds, and what the Player save keeps.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xunit;

public class AntiCheatTests
{
    /// <summary>
    /// Reads the whole file on each call, so the result holds every attempt uploaded so far, in
    /// upload order.
    /// </summary>
    private static List<string> Uploaded()
    {
        return JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(CloudSaveServer.CheatAttemptsFile));
    }

    [Fact]
    public void TheKeyHashAttemptIsUploadedAtStartAndLeavesThePlayersList()
    {
        GameSession.Start();
        GameSession.Wait(1);

        Assert.Equal(new[] { "KeyHashDiff" }, Uploaded());
        Assert.Empty(PlayerSystem.Instance.GetCheatAttempts());
        Assert.Empty(GameSession.Saved("Player")["CheatAttempts"]);
    }

    [Fact]
    public void SavedGemsOutOfRangeAreRecordedAndLaterAttemptsGoUpAMinuteLater()
    {
        // A version-52 save holding 880000 gems, an amount the checks treat as out of range, so a
        // second name follows the start-up one.
        GameSession.Start("{\"Version\":52,\"Data\":{\"Player\":\"{\\\"Gems\\\":880000}\"}}");
        GameSession.Wait(1);
        Assert.Equal(new[] { "KeyHashDiff", "PearlsLimit" }, Uploaded());

        MonoSingleton<AntiCheatHelper>.Instance.OnCheatDetected("speed");
        // After 30 seconds of game time the attempt is still only in the player's list; by 60 it
        // has been uploaded after the earlier two and removed from that list.
        GameSession.Wait(30);
        Assert.Equal(new[] { "PluginDetection" }, PlayerSystem.Instance.GetCheatAttempts());
        GameSession.Wait(30);
        Assert.Equal(new[] { "KeyHashDiff", "PearlsLimit", "PluginDetection" }, Uploaded());
        Assert.Empty(PlayerSystem.Instance.GetCheatAttempts());
    }
}
