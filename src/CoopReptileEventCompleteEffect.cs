/*
 * Shows a reward popup in which a glow and an icon scale up from zero, and a click on the overlay
 * scales them back down. The icon carries a sticker loaded from Resources. PlayEffect keeps the
 * overlay disabled until the 0.3 s scale-in ends, so a click cannot start StopEffect partway
 * through it. StopEffect hides the object and fires the complete event only after its own 0.3 s
 * scale-out.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CoopReptileEventCompleteEffect : VisualEffect
{
	private void Awake()
	{
		// The rotation is a relative, incremental loop: each 1 s loop adds another -30 degrees on
		// Z, so the glow spins at 30 degrees per second for as long as the object exists.
		this.glowEffectContainer.DORotate(new Vector3(0f, 0f, -30f), 1f, RotateMode.Fast).SetRelative().SetLoops(-1, LoopType.Incremental);
		this.overlay.OnClick += this.OverlayClickHandler;
	}

	private void OverlayClickHandler()
	{
		this.StopEffect();
	}

	public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
	{
		base.PlayEffect(onCompleteHandler, onTriggerHandler);
		this.overlay.enabled = false;
		this.glowEffectContainer.localScale = Vector3.zero;
		this.iconContainer.localScale = Vector3.zero;
		this.InitSticker();
		DOTween.Sequence().Append(this.glowEffectContainer.DOScale(1f, 0.3f)).Join(this.iconContainer.DOScale(1f, 0.3f)).OnComplete(delegate
		{
			this.overlay.enabled = true;
		});
		base.gameObject.SetActive(true);
	}

	public override void StopEffect()
	{
		base.StopEffect();
		DOTween.Sequence().Append(this.glowEffectContainer.DOScale(0f, 0.3f)).Join(this.iconContainer.DOScale(0f, 0.3f)).OnComplete(delegate
		{
			base.gameObject.SetActive(false);
			base.InvokeCompleteEvent();
			this.overlay.enabled = false;
		});
	}

	private void InitSticker()
	{
		if (this.stickerObject == null)
		{
			// The sticker is created only on the first play and reused after that. It is parented
			// to the icon container and offset by -0.1 along local Z.
			this.stickerObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(this.spritePath));
			this.stickerObject.transform.SetParent(this.iconContainer);
			this.stickerObject.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		}
	}

	public tk2dUIItem overlay;

	public Transform glowEffectContainer;

	public Transform iconContainer;

	[Path(PathAttribute.PresetPath.Resources)]
	public string spritePath;

	private GameObject stickerObject;
}
