using System;
using UnityEngine;

/// <summary>
/// The game's video ads, over the ad network: a rewarded video reports whether it was watched, or that none is ready;
/// an interstitial shows now and then, at the chance the scene sets.
/// </summary>
public class AdManager : MonoSingleton<AdManager>
{
    public enum VideoAdResult
    {
        SUCCESS,
        FAILED,
        TIMEOUT,
        NO_ADS,
        SKIPPED
    }

    /// <summary>Whether a rewarded video is ready to show.</summary>
    public bool CheckVideoAdsAvailable(string placement)
    {
        return AdNetwork.IsRewardedVideoReady;
    }

    /// <summary>The chance (0 to 1) that a place offering an interstitial shows one.</summary>
    [Range(0f, 1f)]
    public float interstitialChance;
    /// <summary>A rewarded video was watched to its end, at the placement named.</summary>
    public event Action<string> OnVideoAdCompleted;

    public void ShowVideoAds(string placement, Action<VideoAdResult> callback)
    {
        if (!AdNetwork.IsRewardedVideoReady)
        {
            callback(VideoAdResult.NO_ADS);
            return;
        }
        AdNetwork.ShowRewardedVideo(placement, watched =>
        {
            if (watched)
            {
                OnVideoAdCompleted?.Invoke(placement);
            }
            callback(watched ? VideoAdResult.SUCCESS : VideoAdResult.FAILED);
        });
    }

    /// <summary>Shows an interstitial at the placement, at interstitialChance.</summary>
    public void ShowInterstitialWithChance(string placement)
    {
        if (UnityEngine.Random.value < interstitialChance)
        {
            AdNetwork.ShowInterstitial(placement);
        }
    }
}
