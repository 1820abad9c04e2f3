/*
 * Fades the transition sprite out to transparent over 0.5 s, then deactivates the sprite and the
 * effect object before firing the complete event.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CoopSceneTransitionOutEffect : VisualEffect
{
	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		DOTween.Sequence().Append(this.sprite.DOToAlpha(0f, 0.5f)).AppendCallback(delegate()
		{
			this.sprite.gameObject.SetActive(false);
			this.effectObject.SetActive(false);
			base.InvokeCompleteEvent();
		});
	}

	public GameObject effectObject;

	public tk2dBaseSprite sprite;
}
