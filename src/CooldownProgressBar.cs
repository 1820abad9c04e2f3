/*
 * Maps a cooldown ratio from 0 to 1 onto the usable band of a clipped bar, keeping topMarginClip
 * and bottomMarginClip free at each end.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CooldownProgressBar : ClippedProgressBar
{
    private float actualClipHeightRatio;
    public float topMarginClip = 0.03f;
    public float bottomMarginClip = 0.07f;

    private void Awake() {
        actualClipHeightRatio = 1 - topMarginClip - bottomMarginClip;
        // Starts the bar full, at the top of the band.
        SetBarValueHeight(1 - topMarginClip);
    }

    /// <summary>
    /// The ratio is rounded to two decimals. With the default margins the band is 0.9 high, so a
    /// ratio of 0.5 gives a height of 0.07 + 0.45 = 0.52.
    /// </summary>
    public void UpdateProgressBar(float ratio)
    {
        ratio = (float)Math.Round(ratio, 2);
        float heightRatio = actualClipHeightRatio * ratio;
        SetBarValueHeight(bottomMarginClip + heightRatio);

    }

    /// <summary>
    /// Uses the same mapping as UpdateProgressBar, but animates to the height and returns the tween
    /// so callers can chain or stop it.
    /// </summary>
    public Tween ResetCooldownTween(float ratio, float duration)
    {
        ratio = (float)Math.Round(ratio, 2);
        float heightRatio = bottomMarginClip + actualClipHeightRatio * ratio;
        return this.clippedSpriteBar.DOClipHeight(heightRatio, duration);
    }
}
