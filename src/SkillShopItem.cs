/*
 * Shop entry for one skill: SetShopSkill stores the skill, fills the icon, name, description and
 * cost, and subscribes to the skill manager's point updates so the buy button tracks
 * affordability. OnDestroy removes that subscription, and clicks are re-raised with the item as
 * sender.
 */
using UnityEngine;
using System;
using Evmevan;

public class SkillShopItem : MonoBehaviour
{
	public event Action<SkillShopItem> OnBuyButtonClick;

	public SkillManager.ShopSkill CurrentShopSkill { get; private set; }

	public tk2dBaseSprite iconSprite;
	public tk2dTextMesh nameText;
	public tk2dTextMesh descriptionText;
	public BuyButton buyButton;

	void Awake()
	{
		buyButton.OnClick += BuyButtonClickHandler;
	}

	void OnDestroy()
	{
		// The manager outlives the item, so the item leaves its listeners when destroyed.
		if (MonoSingleton<SkillManager>.isInstanceReady)
		{
			MonoSingleton<SkillManager>.Instance.OnSkillPointsUpdated -= UpdateButton;
		}
	}

	void BuyButtonClickHandler()
	{
		if (OnBuyButtonClick != null)
		{
			OnBuyButtonClick(this);
		}
	}

	public void SetShopSkill(SkillManager.ShopSkill shopSkill)
	{
		CurrentShopSkill = shopSkill;

		UpdateItem();
		// Removing before adding keeps a single subscription when SetShopSkill is called again for
		// a new skill.
		MonoSingleton<SkillManager>.Instance.OnSkillPointsUpdated -= UpdateButton;
		MonoSingleton<SkillManager>.Instance.OnSkillPointsUpdated += UpdateButton;
	}

	public void UpdateItem()
	{
		if (CurrentShopSkill != null)
		{
			iconSprite.SetSprite(CurrentShopSkill.settings.icon);
			nameText.SetText(CurrentShopSkill.settings.Name);
			descriptionText.SetText(CurrentShopSkill.settings.Description);

			buyButton.UpdateCostText(CurrentShopSkill.Cost);

			UpdateButton();
		}
	}

	public void UpdateButton()
	{
		if (CurrentShopSkill != null)
		{
				// Points equal to the cost are enough: 5 points against a cost of 5 enables the
				// button, 4 disables it.
				if (MonoSingleton<SkillManager>.Instance.SkillPoints >= CurrentShopSkill.Cost)
				{
					buyButton.IsEnabled = true;
				}
				else
				{
					buyButton.IsEnabled = false;
				}
		}
	}
}
