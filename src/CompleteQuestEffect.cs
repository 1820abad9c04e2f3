/*
 * Dims the background to 80% opacity, plays the particles from 0.2 s to 2 s, and fades the
 * background out from 2.5 s over 1 s. It then hides and raises the completion event, about 3.5 s
 * in all.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class CompleteQuestEffect : VisualEffect
{
	public tk2dBaseSprite background;

    [FormerlySerializedAs("particleSystem")]
	public ParticleSystem effectsParticleSystem;

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		this.background.SetAlpha(0f);
		DOTween.Sequence().Insert(0f, this.background.DOToAlpha(0.8f, 0.3f)).InsertCallback(0.2f, delegate
		{
			this.effectsParticleSystem.Play();
		}).InsertCallback(2f, delegate
		{
			this.effectsParticleSystem.Stop();
		})
        .Insert(2.5f, this.background.DOToAlpha(0f, 1f))
		.SetTarget(this)
		.OnComplete(delegate
		{
			base.gameObject.SetActive(false);
			this.InvokeCompleteEvent();
		});
		base.gameObject.SetActive(true);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CHEST_BURST, false, 1f);
	}

	private void OnDestroy()
	{
		// Finds the sequence through its SetTarget(this) tag.
		DOTween.Kill(this, false);
	}
}
