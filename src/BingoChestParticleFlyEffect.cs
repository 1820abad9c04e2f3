using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A glowing particle that flies from one point to another after a delay, as a chest's reward comes out; where it
/// lands the next effect, if one is set, plays, and this one completes when that one does.
/// </summary>
public class BingoChestParticleFlyEffect : VisualEffect
{
    public Transform particle;
    public float flyDuration = 0.6f;

    private Vector3 startPosition;
    private Vector3 endPosition;
    private float delay;
    private VisualEffect nextEffect;

    public void SetParams(Vector3 startPosition, Vector3 endPosition, float delay)
    {
        this.startPosition = startPosition;
        this.endPosition = endPosition;
        this.delay = delay;
    }

    public void SetNextEffect(VisualEffect nextEffect)
    {
        this.nextEffect = nextEffect;
    }

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        gameObject.SetActive(true);
        particle.position = startPosition;
        DOTween.Sequence()
            .AppendInterval(delay)
            .Append(particle.DOMove(endPosition, flyDuration).SetEase(Ease.InOutCubic))
            .OnComplete(Land)
            .SetTarget(this);
    }

    private void Land()
    {
        gameObject.SetActive(false);
        InvokeTriggerEvent();
        if (nextEffect != null)
        {
            nextEffect.PlayEffect(InvokeCompleteEvent, null);
        }
        else
        {
            InvokeCompleteEvent();
        }
    }
}
