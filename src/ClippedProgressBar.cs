using DG.Tweening;
using UnityEngine;

/// <summary>
/// A progress bar drawn by clipping a sprite: from the bottom up, or from the left across.
/// </summary>
public class ClippedProgressBar : MonoBehaviour
{
    public tk2dClippedSprite clippedSpriteBar;

    /// <summary>Shows the bar up to that share of the sprite's height.</summary>
    public void SetBarValueHeight(float heightRatio)
    {
        clippedSpriteBar.clipTopRight = new Vector2(clippedSpriteBar.clipTopRight.x, heightRatio);
    }

    /// <summary>Shows the bar up to that share of the sprite's width.</summary>
    public void SetBarValueWidth(float widthRatio)
    {
        clippedSpriteBar.clipTopRight = new Vector2(widthRatio, clippedSpriteBar.clipTopRight.y);
    }

    /// <summary>Moves the bar's width to that share over the duration, with the ease.</summary>
    public Tweener TweenBarValueWidth(float widthRatio, float duration, Ease ease)
    {
        return DOTween.To(() => clippedSpriteBar.clipTopRight.x, SetBarValueWidth, widthRatio, duration).SetEase(ease).SetTarget(clippedSpriteBar);
    }
}
