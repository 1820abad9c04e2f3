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
        NO_ADS
    }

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
}
