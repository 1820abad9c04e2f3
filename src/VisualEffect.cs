using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The base of the game's effects. PlayEffect starts one and keeps the handler to call when it completes (no effect in
/// the build triggers anything); StopEffect ends it early.
/// </summary>
public abstract class VisualEffect : MonoBehaviour
{
    private Action onCompleteHandler;

    public virtual void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        this.onCompleteHandler = onCompleteHandler;
    }

    /// <summary>
    /// Jumps the effect's own tweens (those whose target it is) to their end, so that it does not stay mid-play.
    /// An effect with a way out of its own adds it after this.
    /// </summary>
    public virtual void StopEffect()
    {
        DOTween.Kill(this, true);
    }

    protected void InvokeCompleteEvent()
    {
        if (onCompleteHandler != null)
        {
            onCompleteHandler();
        }
    }
}
