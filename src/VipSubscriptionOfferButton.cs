/*
 * Sprite button that spins its particle container endlessly. It switches its sprite between the
 * promotion look and the normal look whenever RefreshSprite is called.
 */
using UnityEngine;
using DG.Tweening;

public class VipSubscriptionOfferButton : SpriteButton
{
	public Transform particleSystemContainer;
	public tk2dBaseSprite buttonSprite;
	public tk2dSpriteData normalSpriteData;
	public tk2dSpriteData promotionSpriteData;

	protected override void Start ()
	{
		base.Start ();
		
		// Turns -270 degrees each second relative to the current angle, and each loop continues
		// from where the last ended; OnDestroy kills the tween.
		particleSystemContainer.DOLocalRotate(new Vector3(0, 0, -270f), 1f, RotateMode.FastBeyond360).SetRelative().SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).SetRecyclable(true);
	}

	void OnDestroy()
	{
		particleSystemContainer.DOKill();
	}

	public void RefreshSprite()
	{
		if(PromotionManager.Instance.GetIsVIPPackPromoActive())
		{
			buttonSprite.SetSprite(promotionSpriteData);
		}
		else
		{
			buttonSprite.SetSprite(normalSpriteData);
		}
	}
}
