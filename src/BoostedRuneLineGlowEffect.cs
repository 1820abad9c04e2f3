using DG.Tweening;
using UnityEngine;

/// <summary>
/// The glow laid along a line of the bingo board that a boosting rune raises: stretched to the line's length, it
/// pulses while it plays.
/// </summary>
public class BoostedRuneLineGlowEffect : MonoBehaviour
{
    public tk2dSlicedSprite glowSprite;
    public float minAlpha = 0.4f;
    public float pulseDuration = 1f;

    private Tween pulseTween;

    public void SetLength(float length)
    {
        glowSprite.dimensions = new Vector2(length, glowSprite.dimensions.y);
    }

    public void PlayEffect()
    {
        pulseTween.Kill();
        gameObject.SetActive(true);
        glowSprite.SetAlpha(1f);
        pulseTween = glowSprite.DOToAlpha(minAlpha, pulseDuration).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopEffect()
    {
        pulseTween.Kill();
        gameObject.SetActive(false);
    }
}
