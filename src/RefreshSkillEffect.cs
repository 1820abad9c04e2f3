using System;
using DG.Tweening;

/// <summary>
/// The flash over a skill button whose cooldown was refreshed: it shows for its duration, then triggers and ends.
/// </summary>
public class RefreshSkillEffect : VisualEffect
{
    public float duration = 0.5f;

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        gameObject.SetActive(true);
        DOTween.Sequence().AppendInterval(duration).AppendCallback(() =>
        {
            gameObject.SetActive(false);
            InvokeTriggerEvent();
            InvokeCompleteEvent();
        }).SetTarget(this);
    }
}
