/*
 * Shows a special creature's stats and a grid of its skins, and lets the player pick, buy or learn
 * about a skin. SetCreatureSlot ties the pop-up to one slot and follows that slot's
 * creature-change event, which refreshes the icon and the skin grid. Init generates the skin
 * button grid, hooks each button's click and adds the buttons' toggle sprites to the premium list.
 * PrepareBeforeShowPopUp fills every stat label and maps the slot's skin list onto the buttons.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class SpecialCreatureDetailsPopUp : PopUp
{
	public tk2dTextMesh nameText;
	public tk2dTextMesh descriptionText;
	public tk2dBaseSprite iconSprite;
	public tk2dTextMesh levelText;
	public tk2dTextMesh damageText;
	public tk2dTextMesh spawnRateText;
	public tk2dTextMesh critRateText;
	public tk2dTextMesh critDamageText;
	public tk2dTextMesh dodgeText;
	public tk2dTextMesh speedText;
	public tk2dTextMesh extraInfoText;
	public tk2dTextMesh extraInfoText2;
	public tk2dTextMesh skinText;
	public SkinSelectionButton[] skinSelectionButtons;
	public ToggleSprite[] premiumToggleSpriteList;

	[Header("Instantiate")]
	public SkinSelectionButton buttonPrefab;
	public Transform contentParent;
	public tk2dUIScrollableArea scrollableArea;

	private SpecialCreatureSlot currentCreatureSlot;

	/// <summary>
	/// Unsubscribes from the previous slot so only one slot drives refreshes. The new slot must not
	/// be null, since the handler is attached to it directly.
	/// </summary>
	public void SetCreatureSlot(SpecialCreatureSlot slot)
	{
		if (currentCreatureSlot != null)
		{
			currentCreatureSlot.OnCreatureChanged -= CurrentCreatureSlotCreatureChangedHandler;
		}

		currentCreatureSlot = slot;
		currentCreatureSlot.OnCreatureChanged += CurrentCreatureSlotCreatureChangedHandler;
	}

	/// <summary>
	/// Ignores its argument and reads currentCreatureSlot instead; only the icon and skin buttons
	/// are refreshed, not the stat labels.
	/// </summary>
	void CurrentCreatureSlotCreatureChangedHandler(CreatureSlot creatureSlot)
	{
		iconSprite.SetSprite(currentCreatureSlot.CreatureThumbnailSprite);
		UpdateSkinSelectionButtons();
	}

	public override bool Init()
	{
		if(base .Init())
		{
			// Starts from the inspector's list, then adds each generated button's toggle sprite
			// not already in it. The array is replaced only if something was added. For example, 2
			// listed toggles plus 30 new buttons with their own toggles give 32.
			var premiumToggleSpriteTemp = new System.Collections.Generic.List<ToggleSprite>(premiumToggleSpriteList);

			GenerateButtons();
			for (int i = 0; i < skinSelectionButtons.Length; i++)
			{
				skinSelectionButtons[i].OnClickUIItem += SkinSelectionButtonClickHandler;

				if (!premiumToggleSpriteList.Contains(skinSelectionButtons[i].toggleSprite))
				{
					premiumToggleSpriteTemp.Add(skinSelectionButtons[i].toggleSprite);
				}
			}

			if(premiumToggleSpriteTemp.Count > premiumToggleSpriteList.Length)
			{
				premiumToggleSpriteList = premiumToggleSpriteTemp.ToArray();
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	protected void GenerateButtons()
	{
		// Lays out 6 × 5 = 30 buttons, each offset from contentParent's world position. Column j
		// adds (170 + 20)·j to x from -380, and row i subtracts (240 + 20)·i from y from -136. For
		// example, row 1, column 2 lands at offset (0, -396). The scroll length is 6 × 265 = 1590.
		// Each call creates new buttons and replaces skinSelectionButtons.
		var initPos = new Vector3(-380f, -136f, 0f);
		var rows = 6;
		var columns = 5;
		var margin = 20f;

		scrollableArea.ContentLength = rows * 265;

		var width = 170f;
		var height = 240f;
		var generatedButtons = new System.Collections.Generic.List<SkinSelectionButton>();

		for (int i = 0; i < rows; i++)
		{
			var yPos = initPos.y - (height + margin) * i;
			for (int j = 0; j < columns; j++)
			{
				var xPos = initPos.x + (width + margin) * j;
				var pos = contentParent.position;
				pos.x += xPos;
				pos.y += yPos;
				var button = Instantiate(buttonPrefab, pos, Quaternion.identity, contentParent);
				generatedButtons.Add(button);
			}
		}

		skinSelectionButtons = generatedButtons.ToArray();
	}


	protected override void PrepareBeforeShowPopUp()
	{
		base .PrepareBeforeShowPopUp();

		// Premium toggles, including those of the generated buttons, are enabled exactly when the
		// slot is premium. SetCreatureSlot must run before showing, or every slot read here
		// throws.
		for (int i = 0; i < premiumToggleSpriteList.Length; i++)
		{
			premiumToggleSpriteList[i].IsEnabled = currentCreatureSlot.IsPremium;
		}

		iconSprite.SetSprite(currentCreatureSlot.CreatureThumbnailSprite);

		nameText.SetText(currentCreatureSlot.CreatureName);
		descriptionText.SetText(currentCreatureSlot.CreatureDescription);
		// Each localized format receives the value, a highlight color code and white's color code
		// as its three arguments.
		damageText.SetText(string.Format(Evmevan.Language.Get("ui_textformat_damage_colored", "Game"), currentCreatureSlot.FinalDamage.ToGameDisplayString(), MonoSingleton<ColorSettingManager>.Instance.uiQueenDPSToDmgColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
		spawnRateText.SetText(string.Format(Evmevan.Language.Get("ui_textformat_spawnspeed_colored", "Game"), currentCreatureSlot.FinalSpawnInterval, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));

		// Crit and dodge chances print as a bare percentage, so 25 gives "25%". The crit
		// multiplier prints with a leading "x", so 2 gives "x2". Speed is rounded to a whole
		// number.
		const string baseTextFormat = "{0}%";
		critRateText.SetText(string.Format(baseTextFormat, currentCreatureSlot.FinalCriticalChance));
		critDamageText.SetText(string.Format("x{0}", currentCreatureSlot.FinalCriticalDamageMultiplier));
		dodgeText.SetText(string.Format(baseTextFormat, currentCreatureSlot.FinalDodgeChance));
		speedText.SetText(Mathf.RoundToInt(currentCreatureSlot.FinalSpeed).ToString());
		extraInfoText.SetText(currentCreatureSlot.ExtraInfo1);

		UpdateSkinSelectionButtons();
	}

	/// <summary>
	/// Unlocked skins are selected immediately. Locked skins open BUY_SKIN preloaded with this slot
	/// and skin, except one reserved for an event, which opens the event notice.
	/// </summary>
	void SkinSelectionButtonClickHandler(tk2dUIItem uiItem)
	{
		var skinButton = uiItem.GetComponent<SkinSelectionButton>();
		var skinData = skinButton.CurrentSkinData;
		if(currentCreatureSlot.UnlockedSkins.Contains(skinData.name))
		{
			currentCreatureSlot.SelectSkin(skinData.name);
			UpdateSkinText(skinData);
		}
		else if (skinData.isReserved)
		{
			// A skin kept for an event's reward is not sold: the notice tells of the event that gives it.
			PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.EVENT_NOTICE, false);
		}
		else
		{
			var popUp = PopUpManager.Instance.GetPopUp(PopUpManager.PopUpType.BUY_SKIN) as BuySkinPopUp;
			popUp.SetSkin(currentCreatureSlot, skinData);
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.BUY_SKIN, false);
		}
	}

	void UpdateSkinText(CreatureSkinData skinData)
	{
		if(skinText != null)
		{
			var displayFormat = "{0} ({1})";

			// A season key of two characters or fewer counts as no season, and only the localized
			// name shows. Longer keys give "Name (Season)", with both parts looked up in the
			// SpecialCreatures table. Nothing is written when skinText is not assigned.
			if(skinData.seasonKey.Length <= 2)
			{
				displayFormat = "{0}";
				skinText.SetText(string.Format(displayFormat, Evmevan.Language.Get(skinData.nameKey, "SpecialCreatures")));
			}
			else
			{
				skinText.SetText(string.Format(displayFormat, Evmevan.Language.Get(skinData.nameKey, "SpecialCreatures"), Evmevan.Language.Get(skinData.seasonKey, "SpecialCreatures")));
			}
		}
	}

	public void UpdateSkinSelectionButtons()
	{
		// Walks two indices: buttonIndex over the buttons and checkIndex over the slot's skin
		// list. An owned-only skin the player lacks leaves the current button cleared and not
		// advanced, so the next skin reuses it. Every other case fills or clears a button and
		// advances. For skins A, B (owned-only, not owned) and C, button 0 gets A, and button 1 is
		// cleared for B, then given C. Skins beyond the last button are never shown.
		var buttonIndex = 0;
		var checkIndex = 0;

		while(buttonIndex < skinSelectionButtons.Length)
		{
			var currentSkinSelectionButton = skinSelectionButtons[buttonIndex];
			if(currentCreatureSlot.BaseSetting.skinDataList.HasIndex(checkIndex))
			{
				var skinData = currentCreatureSlot.BaseSetting.skinDataList[checkIndex];
				if (skinData.isOnlyShownWhenOwned == false)
				{
					currentSkinSelectionButton.AssignSkinData(skinData);
					currentSkinSelectionButton.IsEnabled = true;
					if (currentCreatureSlot.UnlockedSkins.Contains(currentSkinSelectionButton.CurrentSkinData.name))
					{
						currentSkinSelectionButton.ToggleUnlocked(true);
						currentSkinSelectionButton.TogglePrice(false);

						if (currentSkinSelectionButton.CurrentSkinData.name == currentCreatureSlot.SelectedSkin)
						{
							currentSkinSelectionButton.ToggleSelectedHighlight(true);
							UpdateSkinText(skinData);
						}
						else
						{
							currentSkinSelectionButton.ToggleSelectedHighlight(false);
						}
					}
					else
					{
						currentSkinSelectionButton.ToggleUnlocked(false);
						currentSkinSelectionButton.ToggleSelectedHighlight(false);

						// A locked skin marked not for sale shows a price only when online, tied
						// to an event code, not reserved, and its event is neither active nor
						// upcoming; that event code is then cached. Offline, the cached entry's
						// own isNotForSale decides, and a missing cache or entry hides the price.
						// Locked skins for sale always show a price, and unlocked ones never do.
						if (currentSkinSelectionButton.CurrentSkinData.isNotForSale)
						{
							if (NetworkUtils.IsConnectionReachable() && (string.IsNullOrEmpty(currentSkinSelectionButton.CurrentSkinData.eventCode) == false) && !currentSkinSelectionButton.CurrentSkinData.isReserved && !MonoSingleton<EventsManager>.Instance.CheckIsEventActive(currentSkinSelectionButton.CurrentSkinData.eventCode) && !MonoSingleton<EventsManager>.Instance.CheckIsEventFromTheFuture(currentSkinSelectionButton.CurrentSkinData.eventCode))
							{
								currentSkinSelectionButton.TogglePrice(true);
								MonoSingleton<CustomCreatureManager>.Instance.AddForSaleSkinCache(currentSkinSelectionButton.CurrentSkinData.eventCode);
								DebugEx.EditorLogFormat("Added Skin cache : {0}", currentSkinSelectionButton.CurrentSkinData.eventCode);
							}
							else if (!NetworkUtils.IsConnectionReachable() && (MonoSingleton<CustomCreatureManager>.Instance.SkinCacheDict != null))
							{
								var eventCode = currentSkinSelectionButton.CurrentSkinData.eventCode;
								if (MonoSingleton<CustomCreatureManager>.Instance.SkinCacheDict.ContainsKey(eventCode) && !MonoSingleton<CustomCreatureManager>.Instance.SkinCacheDict[eventCode].isNotForSale)
								{
									currentSkinSelectionButton.TogglePrice(true);
								}
								else
								{
									currentSkinSelectionButton.TogglePrice(false);
								}
							}
							else
							{
								currentSkinSelectionButton.TogglePrice(false);
							}
						}
						else
						{
							currentSkinSelectionButton.TogglePrice(true);
						}
					}

					buttonIndex++;
				}
				else
				{
					// An owned-only skin appears only once owned, and then it behaves like any
					// unlocked skin, with no price.
					if (currentCreatureSlot.UnlockedSkins.Contains(skinData.name))
					{
						currentSkinSelectionButton.AssignSkinData(skinData);
						currentSkinSelectionButton.IsEnabled = true;

						currentSkinSelectionButton.ToggleUnlocked(true);
						currentSkinSelectionButton.TogglePrice(false);

						if (currentSkinSelectionButton.CurrentSkinData.name == currentCreatureSlot.SelectedSkin)
						{
							currentSkinSelectionButton.ToggleSelectedHighlight(true);
							UpdateSkinText(skinData);
						}
						else
						{
							currentSkinSelectionButton.ToggleSelectedHighlight(false);
						}

						buttonIndex++;
					}
					else
					{
						currentSkinSelectionButton.AssignSkinData(null);
						currentSkinSelectionButton.ToggleUnlocked(false);
						currentSkinSelectionButton.ToggleSelectedHighlight(false);
						currentSkinSelectionButton.TogglePrice(false);
						currentSkinSelectionButton.IsEnabled = false;
					}
				}
			}
			else
			{
				currentSkinSelectionButton.AssignSkinData(null);
				currentSkinSelectionButton.ToggleUnlocked(false);
				currentSkinSelectionButton.ToggleSelectedHighlight(false);
				currentSkinSelectionButton.TogglePrice(false);
				currentSkinSelectionButton.IsEnabled = false;
				buttonIndex++;
			}

			checkIndex++;
		}
	}
}
