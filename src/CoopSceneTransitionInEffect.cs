/*
 * Fades a transition sprite in from transparent to opaque over 0.5 s, switches the effect object
 * on, and fires the complete event once the fade ends.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CoopSceneTransitionInEffect : VisualEffect
{
	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		this.sprite.SetAlpha(0f);
		this.sprite.gameObject.SetActive(true);
		DOTween.Sequence().Append(this.sprite.DOToAlpha(1f, 0.5f)).AppendCallback(delegate()
		{
			base.InvokeCompleteEvent();
		});
		this.effectObject.SetActive(true);
	}

	public GameObject effectObject;

	public tk2dBaseSprite sprite;
}
