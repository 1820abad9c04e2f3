using UnityEngine;

/// <summary>
/// A progress bar drawn by clipping a sprite from the bottom up.
/// </summary>
public class ClippedProgressBar : MonoBehaviour
{
    public tk2dClippedSprite clippedSpriteBar;

    /// <summary>Shows the bar up to that share of the sprite's height.</summary>
    public void SetBarValueHeight(float heightRatio)
    {
        clippedSpriteBar.clipTopRight = new Vector2(clippedSpriteBar.clipTopRight.x, heightRatio);
    }
}
