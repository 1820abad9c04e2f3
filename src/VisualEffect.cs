using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The base of the game's effects. PlayEffect starts one and keeps the handlers to call when it triggers and when it
/// completes; StopEffect ends it early.
/// </summary>
public abstract class VisualEffect : MonoBehaviour
{
    private Action onCompleteHandler;
    private Action onTriggerHandler;

    public virtual void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        this.onCompleteHandler = onCompleteHandler;
        this.onTriggerHandler = onTriggerHandler;
    }

    public void PlayEffect(Action onCompleteHandler)
    {
        PlayEffect(onCompleteHandler, null);
    }

    public void PlayEffect()
    {
        PlayEffect(null, null);
    }

    /// <summary>
    /// Jumps the effect's own tweens (those whose target it is) to their end, so that it does not stay mid-play.
    /// An effect with a way out of its own adds it after this.
    /// </summary>
    public virtual void StopEffect()
    {
        DOTween.Kill(this, true);
    }

    /// <summary>The moment the effect gives what it shows, for the handler that acts on it.</summary>
    protected void InvokeTriggerEvent()
    {
        if (onTriggerHandler != null)
        {
            onTriggerHandler();
        }
    }

    protected void InvokeCompleteEvent()
    {
        if (onCompleteHandler != null)
        {
            onCompleteHandler();
        }
    }
}
