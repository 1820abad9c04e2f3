// Stand-in for the ad network behind the game's AdManager: no ad is shown. A rewarded video is ready at first and
// again a while (of game time) after the last one was watched; one that is played reports that it was watched. An
// interstitial only prints its placement.
using System;
using UnityEngine;

public static class AdNetwork
{
    // Seconds the next rewarded video takes to load after one was watched.
    private const float LoadSeconds = 30f;

    private static float readyTime;

    static AdNetwork()
    {
        EngineLoop.Clearing += () => readyTime = 0f;
    }

    public static bool IsRewardedVideoReady
    {
        get { return Time.time >= readyTime; }
    }

    /// <summary>Plays a ready video, which the player watches to the end at once.</summary>
    public static void ShowRewardedVideo(string placement, Action<bool> onFinished)
    {
        Debug.Log("Rewarded video shown: " + placement);
        readyTime = Time.time + LoadSeconds;
        onFinished(true);
    }

    public static void ShowInterstitial(string placement)
    {
        Debug.Log("Interstitial shown: " + placement);
    }
}
