/*
 * Button for picking a skin: it holds skin data and shows its thumbnail and price. It also has
 * toggles for the selection highlight, the locked or unlocked sprite, and price visibility.
 */
using UnityEngine;

public class SkinSelectionButton : SpriteButton
{
	public tk2dBaseSprite skinThumbnailSprite;
	public tk2dBaseSprite backgroundSprite;

	public ToggleSprite toggleSprite;
	public GameObject selectedHighlightObject;

	public IconText priceText;
	
	private CreatureSkinData currentSkinData;

	public CreatureSkinData CurrentSkinData
	{
		get
		{
			return currentSkinData;
		}
	}

	public override bool IsEnabled
	{
		get
		{
			return base.IsEnabled;
		}
		set
		{
			base.IsEnabled = value;
			// Enabling shows only the thumbnail; the price stays hidden until TogglePrice shows it
			// again.
			if (value)
			{
				skinThumbnailSprite.gameObject.SetActiveWithCheck(true);
			}
			else
			{
				skinThumbnailSprite.gameObject.SetActiveWithCheck(false);
				priceText.gameObject.SetActiveWithCheck(false);
			}
		}
	}

	public void AssignSkinData(CreatureSkinData skinData)
	{
		currentSkinData = skinData;

		// With null data the previous sprite and price text stay, and ToggleUnlocked then does
		// nothing.
		if (skinData != null)
		{
			skinThumbnailSprite.SetSprite(skinData.upgradeThumbnail);
			priceText.SetText(skinData.cost.ToString());
		}
	}

	public void ToggleSelectedHighlight(bool isSelected)
	{
		selectedHighlightObject.SetActiveWithCheck(isSelected);
	}

	public void ToggleUnlocked(bool isUnlocked)
	{
		if (currentSkinData != null)
		{
			if(isUnlocked)
			{
				skinThumbnailSprite.SetSprite(currentSkinData.unlockedSpriteData);
			}
			else
			{
				skinThumbnailSprite.SetSprite(currentSkinData.lockedSpriteData);
			}
		}
	}

	public void TogglePrice(bool isShowPrice)
	{
		priceText.gameObject.SetActiveWithCheck(isShowPrice);
	}
}
