/*
 * Shows a rank-up banner: the glow, icon and name grow in over 0.3 s, hold for 2 s and shrink out
 * over 0.3 s, then the object hides. From Awake onward the glow spins without end, by -30 degrees
 * each second.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CoopRankUpEffect : VisualEffect
{
	public Transform glowEffectContainer;

	public Transform iconContainer;

	public tk2dTextMesh nameText;

	private void Awake()
	{
		this.glowEffectContainer.DORotate(new Vector3(0f, 0f, -30f), 1f, RotateMode.Fast).SetRelative().SetLoops(-1, LoopType.Incremental);
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		this.GetEffectTween().Play<Tween>();
	}

	public Tween GetEffectTween()
	{
		// Resetting inside the first callback means the scales and alpha are reset when the tween
		// plays, not when it is built.
		return DOTween.Sequence().AppendCallback(delegate
		{
			this.glowEffectContainer.localScale = Vector3.zero;
			this.iconContainer.localScale = Vector3.zero;
			this.nameText.SetAlpha(0f);
			base.gameObject.SetActive(true);
		}).Append(this.glowEffectContainer.DOScale(1f, 0.3f)).Join(this.iconContainer.DOScale(1f, 0.3f))
			.Join(this.nameText.DOToAlpha(1f, 0.3f))
			.AppendInterval(2f)
			.Append(this.glowEffectContainer.DOScale(0f, 0.3f))
			.Join(this.iconContainer.DOScale(0f, 0.3f))
			.Join(this.nameText.DOToAlpha(0f, 0.3f))
			.OnComplete(delegate
			{
				base.gameObject.SetActive(false);
			});
	}
}
