using DG.Tweening;
using UnityEngine;

/// <summary>
/// Fades its sprite between full and minAlpha and back, over and over, while its object is active.
/// </summary>
public class AlphaLoopTween : MonoBehaviour
{
    public tk2dBaseSprite sprite;
    public float minAlpha = 0.3f;
    public float duration = 0.8f;

    private Tween loopTween;

    private void OnEnable()
    {
        StartTween();
    }

    /// <summary>Starts the loop again from full alpha; the loop's target is this component, so killing its tweens
    /// stops it.</summary>
    public void StartTween()
    {
        loopTween.Kill();
        sprite.SetAlpha(1f);
        loopTween = sprite.DOToAlpha(minAlpha, duration).SetLoops(-1, LoopType.Yoyo).SetTarget(this);
    }

    private void OnDisable()
    {
        loopTween.Kill();
    }
}
