using System;

/// <summary>
/// The game's video ads, over the ad network: a rewarded video reports whether it was watched, or that none is ready.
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

    public void ShowVideoAds(string placement, Action<VideoAdResult> callback)
    {
        if (!AdNetwork.IsRewardedVideoReady)
        {
            callback(VideoAdResult.NO_ADS);
            return;
        }
        AdNetwork.ShowRewardedVideo(placement, watched => callback(watched ? VideoAdResult.SUCCESS : VideoAdResult.FAILED));
    }
}
