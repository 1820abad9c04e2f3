/*
 * Shop item selling one creature skin. Init looks up the shop entry by productId and the skin data
 * by name, then binds the buy button. The click handler runs a purchase, and its callback unlocks
 * the skin, completes any matching promotion, plays an effect, saves and refreshes the display.
 * Subclasses can override Init, the click handler and the display refresh.
 */
using UnityEngine;

public class SkinIAPItem : MonoBehaviour 
{
	public tk2dTextMesh nameText;
	public tk2dBaseSprite thumbnailSprite;

	public IAPNeedEvmevanSpriteButton buyButton;
	
	public GameObject availableObject;
	public GameObject unavailableObject;

	public string productId;
	public string skinId;


	protected ShopItem currentShopItem;
	protected CreatureSkinData currentSkinData;

	void Start()
	{
		Init();
	}

	public virtual void Init()
	{
		currentShopItem = MonoSingleton<ShopManager>.Instance.FindItem(productId);

		// Linear search over the skin list: the first entry whose name equals skinId wins, and
		// with no match currentSkinData stays null.
		for (int i = 0; i < CreatureSettings.Instance.evmevanCrabSetting.skinDataList.Length; i++)
		{
			if(CreatureSettings.Instance.evmevanCrabSetting.skinDataList[i].name == skinId)
			{
				currentSkinData = CreatureSettings.Instance.evmevanCrabSetting.skinDataList[i];
				break;
			}
		}

		buyButton.AssignShopItem(currentShopItem);
		buyButton.OnClick += BuyButtonClickHandler;

	}

	protected virtual void BuyButtonClickHandler()
	{

		// Buying a skin requires already owning Evmevan crabs. Otherwise a pop-up explains this.
		if (SpecialCreatureSystem.Instance.CheckHasEvmevanCrabs())
		{
			MonoSingleton<ShopManager>.Instance.RequestItemPurchase(currentShopItem, MonoSingleton<CloudSaveManager>.Instance.UserId,

			(string[] receiptValidationData) =>
			{
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BUY_GEM);

				if (currentShopItem.isIAP)
				{
					AnalyticsManager.SendBusinessEvent(currentShopItem, receiptValidationData, "ShellOfferPopUp", currentShopItem.analyticsItemType);
				}

				PromotionManager.Promotion promotion = MonoSingleton<PromotionManager>.Instance.GetPromotionByProductId(productId);
				if (promotion != null)
				{
					MonoSingleton<PromotionManager>.Instance.CompletePromotion(promotion);
				}

				SpecialCreatureSystem.Instance.UnlockSpecialSkins(currentSkinData.name);

				Vector3 offsetPosition = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.BuyEvmevanCrab).transform.position;

				// The effect keeps its scene x and y but is placed 50 units below this item's z.
				offsetPosition.z = transform.position.z - 50;

				MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.BuyEvmevanCrab, offsetPosition);

				

				MonoSingleton<GameManager>.Instance.SaveGame(true);

				UpdateDisplayInfo();

			});
		}
		else
		{
			MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.EVMEVAN_CRAB_REQUIRED);
		}
	}

	public virtual void UpdateDisplayInfo()
	{
		if (currentShopItem != null)
		{
			nameText.SetText(currentShopItem.Name);

			// An owned skin switches to the unavailable object; an unowned one shows the available
			// object.
			if (SpecialCreatureSystem.Instance.HasSpecialSkins(skinId))
			{
				availableObject.SetActiveWithCheck(false);
				unavailableObject.SetActiveWithCheck(true);
			}
			else
			{
				availableObject.SetActiveWithCheck(true);
				unavailableObject.SetActiveWithCheck(false);
			}
		}

		if(currentSkinData != null)
		{
			thumbnailSprite.SetSprite(currentSkinData.upgradeThumbnail);
		}
	}
}
