/*
 * Shows one automatically fighting creature slot as a list row: its name, level, DPS, thumbnail,
 * skill icons, digging indicator and the buttons that upgrade it, learn its next skill, evolve it
 * or make it veteran. AssignCreatureSlot binds the row to an AutoCreatureSlot and subscribes to
 * its events. Slot, gold and cost events only set dirty flags, and LateUpdateHandler redraws each
 * flagged part once per frame, so several events in one frame cost a single refresh. A double
 * click or long press on the upgrade button opens a panel of multi-level upgrade buttons;
 * UpdateHandler hides it again once extraButtonVisibleTime seconds pass after the last upgrade
 * click or opening.
 */
using System;
using Evmevan;
using DG.Tweening;
using UnityEngine;

public class AutoCreatureUpgradeListItem : MonoBehaviour
{
	/// <summary>
	/// Used to place the learn-skill effect one icon height below the learned skill's icon.
	/// </summary>
	private const float SKILL_ICON_SIZE = 55.2f;

	private const float SKILL_ICON_SPACING = 3f;

	public AutoCreatureUpgradeList parentList;

	public tk2dUILayout uiLayout;

	public tk2dUIItem listItem;

	public ToggleSprite backgroundToggleSprite;

	public ToggleSprite frameToggleSprite;

	public GameObject normalFrameObject;

	public GameObject evolvedFrameObject;

	public tk2dUILayout creatureIconLayout;

	public tk2dTextMesh nameText;

	public tk2dTextMesh levelText;

	public tk2dTextMesh familyText;

	public tk2dTextMesh damageText;

	public tk2dSprite creatureThumbnailSprite;

	public UpgradeButton upgradeButton;

	public BuyButton learnSkillButton;

	public BuyButton evolveButton;

	public BuyButton immortalButton;

	/// <summary>
	/// Multi-level upgrade buttons. They share the single-upgrade click handler, which reads each
	/// button's upgradeLevels; UpdateExtraButtons sets those counts.
	/// </summary>
	public UpgradeButton[] extraUpgradeButtons;

	public Transform buttonsContainer;

	public GameObject extraUpgradeButtonsContainer;

	public GameObject skillIconPrefab;

	public Transform skillIconContainer;

	public tk2dTextMesh nextSkillText;

	public AlertIcon alertIcon;

	public tk2dUIItemEx upgradeButtonUiItemEx;

	/// <summary>
	/// Seconds the extra upgrade panel stays open after the last upgrade click or opening.
	/// </summary>
	public float extraButtonVisibleTime = 3f;

	public tk2dBaseSprite diggingIndicatorSprite;

	public GameObject diggingAvailableSpriteObject;

	public GameObject diggingProgressSpriteObject;

	public GameObject diggingCompleteSpriteObject;

	/// <summary>
	/// Slot shown by this row. It stays null until AssignCreatureSlot, and most methods dereference
	/// it without a check.
	/// </summary>
	private AutoCreatureSlot ownerSlot;

	/// <summary>
	/// One icon per creature skill plus a final evolution icon, rebuilt by ResetCreatureSkillIcons.
	/// </summary>
	private tk2dBaseSprite[] skillIcons;

	/// <summary>
	/// Cost of the next single level. It is cached here and refreshed by RecalculateNextUpgradeCost
	/// after level changes, after a cost-reduction change and on slot assignment.
	/// </summary>
	private BigNumber nextUpgradeCost;

	/// <summary>
	/// Dirty flags set by event handlers and cleared by the matching Update method when
	/// LateUpdateHandler runs it.
	/// </summary>
	private bool isCreatureStatInfoRequireUpdate;

	private bool isCreatureDisplayInfoRequireUpdate;

	private bool isButtonsRequireUpdate;

	/// <summary>
	/// Guards Init so that Awake and every public entry point can call it without subscribing
	/// handlers twice.
	/// </summary>
	private bool isInit;

	/// <summary>
	/// Starts far in the past so the panel timeout counts as expired before any click.
	/// </summary>
	private float previousUpgradeButtonClickTime = -999f;

	/// <summary>
	/// When false, the thumbnail uses the grayscale sprite and the upgrade button shows its unlock
	/// text.
	/// </summary>
	private bool isActive = true;

	private void Awake()
	{
		Init();
	}

	/// <summary>
	/// Idempotent setup. Public methods call it too, so a row configured before its own Awake has
	/// run is still wired.
	/// </summary>
	public void Init()
	{
		if (isInit)
		{
			return;
		}
		extraUpgradeButtonsContainer.SetActive(false);
		// Local z is 0 while the extra panel is hidden and -0.25 while it is shown.
		buttonsContainer.SetLocalPositionZ(0f);
		MonoSingleton<UIManager>.Instance.queenTabAlertIcon.AddChild(alertIcon);
		listItem.OnClickUIItem += ListItemClickHandler;
		upgradeButton.OnClickUIItem += UpgradeButtonClickHandler;
		learnSkillButton.OnClickUIItem += LearnSkillButtonClickHandler;
		evolveButton.OnClickUIItem += EvolveButtonClickHandler;
		immortalButton.OnClickUIItem += ImmortalButtonClickHandler;
		upgradeButtonUiItemEx.OnDoubleClickUIItem += UpgradeButtonDoubleClickHandler;
		upgradeButtonUiItemEx.OnLongPressUIItem += UpgradeButtonLongPressHandler;
		PlayerSystem.Instance.OnDisplayedGoldUpdated += PlayerGoldUpdatedHandler;
		MonoSingleton<PollingHelper>.Instance.OnUpdate += UpdateHandler;
		MonoSingleton<PollingHelper>.Instance.OnLateUpdate += LateUpdateHandler;
		// Marks the buttons dirty once so the first LateUpdate draws them against the current
		// gold.
		PlayerGoldUpdatedHandler();
		foreach (UpgradeButton extraUpgradeButton in extraUpgradeButtons)
		{
			extraUpgradeButton.OnClickUIItem += UpgradeButtonClickHandler;
		}
		isInit = true;
	}

	/// <summary>
	/// Each singleton is checked for readiness so that teardown during shutdown does not touch an
	/// instance that is already gone.
	/// </summary>
	private void OnDestroy()
	{
		if (PlayerSystem.IsInstanceReady)
		{
			PlayerSystem.Instance.OnDisplayedGoldUpdated -= PlayerGoldUpdatedHandler;
		}
		if (MonoSingleton<PollingHelper>.isInstanceReady)
		{
			MonoSingleton<PollingHelper>.Instance.OnUpdate -= UpdateHandler;
			MonoSingleton<PollingHelper>.Instance.OnLateUpdate -= LateUpdateHandler;
		}
		if (MonoSingleton<GlobalStatSystem>.isInstanceReady)
		{
			MonoSingleton<GlobalStatSystem>.Instance.OnUpgradeCostReduceChanged -= RecalculateNextUpgradeCost;
		}
	}

	/// <summary>
	/// Unity's overloaded equality makes a destroyed component compare equal to null; the handler
	/// then unsubscribes itself from the polling helper.
	/// </summary>
	private void UpdateHandler()
	{
		if (this == null)
		{
			MonoSingleton<PollingHelper>.Instance.OnUpdate -= UpdateHandler;
			return;
		}
		// Example: last click at t=10 with the default 3 s, so the panel closes on the first frame
		// where Time.time >= 13. Every new click moves that deadline.
		if (extraUpgradeButtonsContainer.activeSelf && previousUpgradeButtonClickTime + extraButtonVisibleTime <= Time.time)
		{
			extraUpgradeButtonsContainer.SetActive(false);
			buttonsContainer.SetLocalPositionZ(0f);
		}
	}

	/// <summary>
	/// Applies deferred redraws in a fixed order: stats, then display, then buttons.
	/// </summary>
	private void LateUpdateHandler()
	{
		if (this == null)
		{
			MonoSingleton<PollingHelper>.Instance.OnLateUpdate -= LateUpdateHandler;
			return;
		}
		if (isCreatureStatInfoRequireUpdate)
		{
			UpdateCreatureStatInfo();
		}
		if (isCreatureDisplayInfoRequireUpdate)
		{
			UpdateCreatureDisplayInfo();
		}
		if (isButtonsRequireUpdate)
		{
			UpdateButtons();
		}
	}

	private void OnEnable()
	{
		// Gold may have changed while the object was disabled, so buttons are redrawn on the next
		// LateUpdate.
		isButtonsRequireUpdate = true;
	}

	/// <summary>
	/// Unsubscribes from the previous slot first, so that its events no longer mark this row dirty.
	/// The next cost is recalculated before UpdateButtons because UpdateUpgradeButton reads
	/// nextUpgradeCost.
	/// </summary>
	public void AssignCreatureSlot(AutoCreatureSlot slot)
	{
		Init();
		if (ownerSlot != null)
		{
			ownerSlot.OnStatsRecalculated -= OwnerSlotStatsRecalculatedHandler;
			ownerSlot.OnUnlocked -= OwnerSlotUnlocked;
			ownerSlot.OnCreatureChanged -= OwnerSlotCreatureChangedHandler;
			MonoSingleton<GlobalStatSystem>.Instance.OnUpgradeCostReduceChanged -= RecalculateNextUpgradeCost;
		}
		this.ownerSlot = slot;
		ownerSlot.OnStatsRecalculated += OwnerSlotStatsRecalculatedHandler;
		ownerSlot.OnUnlocked += OwnerSlotUnlocked;
		ownerSlot.OnCreatureChanged += OwnerSlotCreatureChangedHandler;
		MonoSingleton<GlobalStatSystem>.Instance.OnUpgradeCostReduceChanged += RecalculateNextUpgradeCost;
		RecalculateNextUpgradeCost();
		UpdateCreatureStatInfo();
		UpdateCreatureDisplayInfo();
		UpdateButtons();
	}

	private void OwnerSlotDiggingStateChangedHandler(AutoCreatureSlot slot)
	{
	}

	private void OwnerSlotStatsRecalculatedHandler(CreatureSlot slot)
	{
		isCreatureStatInfoRequireUpdate = true;
	}

	private void OwnerSlotCreatureChangedHandler(CreatureSlot slot)
	{
		isCreatureDisplayInfoRequireUpdate = true;
	}

	/// <summary>
	/// Reactivates the row and unlocks spawning for this slot's creature.
	/// </summary>
	private void OwnerSlotUnlocked(CreatureSlot slot)
	{
		SetActive(true);
		MonoSingleton<CreatureSpawnManager>.Instance.UnlockAutoCreatureSpawn(ownerSlot);
	}

	public void UpdateCreatureStatInfo()
	{
		Init();
		UpdateLevelText((int)ownerSlot.Level);
		UpdateDamageText(ownerSlot.FinalDPS);
		isCreatureStatInfoRequireUpdate = false;
	}

	public void UpdateCreatureDisplayInfo()
	{
		Init();
		// Placeholders are filled in the order family, name color code, " : ", creature name,
		// white code. Only the creature name is tinted with uiNameColor, and the color resets to
		// white after it.
		string displayName = string.Format("{0}{2} : {1}{3}", ownerSlot.CreatureFamilyNameColored, ownerSlot.CreatureName, MonoSingleton<ColorSettingManager>.Instance.uiNameColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode());
		UpdateNameText(displayName);
		UpdateCreatureThumbnail(ownerSlot.CreatureThumbnailSprite);
		if (!ownerSlot.IsEvolved)
		{
			normalFrameObject.SetActive(true);
			evolvedFrameObject.SetActive(false);
		}
		else
		{
			normalFrameObject.SetActive(false);
			evolvedFrameObject.SetActive(true);
		}
		// Locked slots are shown greyed out through SetActive(false).
		SetActive(!ownerSlot.IsLocked);
		ResetCreatureSkillIcons(ownerSlot);
		isCreatureDisplayInfoRequireUpdate = false;
	}

	/// <summary>
	/// The three Update calls refresh every button's text and state. Only one of them is then
	/// shown, by priority: learn skill, then evolve, then plain upgrade. The immortal button is
	/// always hidden here.
	/// </summary>
	public void UpdateButtons()
	{
		Init();
		UpdateUpgradeButton(ownerSlot);
		UpdateLearnSkillButton(ownerSlot);
		UpdateEvolveButton(ownerSlot);
		if (ownerSlot.IsNextSkillRequirementMet)
		{
			evolveButton.gameObject.SetActive(false);
			learnSkillButton.gameObject.SetActive(true);
			upgradeButton.gameObject.SetActive(false);
			immortalButton.gameObject.SetActive(false);
		}
		else if (ownerSlot.IsEvolveRequirementMet)
		{
			evolveButton.gameObject.SetActive(true);
			learnSkillButton.gameObject.SetActive(false);
			upgradeButton.gameObject.SetActive(false);
			immortalButton.gameObject.SetActive(false);
		}
		else
		{
			evolveButton.gameObject.SetActive(false);
			learnSkillButton.gameObject.SetActive(false);
			upgradeButton.gameObject.SetActive(true);
			immortalButton.gameObject.SetActive(false);
		}
		isButtonsRequireUpdate = false;
	}

	public void UpdateNameText(string name)
	{
		nameText.SetText(name);
	}

	public void UpdateLevelText(int level)
	{
		levelText.SetText(string.Format(Language.Get("ui_textformat_level_colored", "Game"), level, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
	}

	public void UpdateFamilyText(string family)
	{
		familyText.SetText(family);
	}

	public void UpdateDamageText(BigNumber damage)
	{
		damageText.SetText(string.Format(Language.Get("ui_textformat_dps_colored", "Game"), NumberUtils.ToGameDisplayString(damage), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
	}

	/// <summary>
	/// An inactive row looks up a sprite of the same name with a "_grayscale" suffix in the same
	/// collection.
	/// </summary>
	public void UpdateCreatureThumbnail(tk2dSpriteData spriteData)
	{
		if (isActive)
		{
			creatureThumbnailSprite.SetSprite(spriteData);
		}
		else
		{
			creatureThumbnailSprite.SetSprite(spriteData.Collection, spriteData.SpriteName + "_grayscale");
		}
	}

	/// <summary>
	/// Destroys the old icons and builds one icon per skill plus a trailing evolution icon, 58.2
	/// units apart. Example: with 4 skills the skill icons sit at x = 0, 58.2, 116.4 and 174.6, and
	/// the evolution icon at 232.8.
	/// </summary>
	public void ResetCreatureSkillIcons(AutoCreatureSlot slot)
	{
		skillIconContainer.ClearChildren();
		skillIcons = new tk2dBaseSprite[slot.CreatureSkills.Length + 1];
		for (int i = 0; i < slot.CreatureSkills.Length; i++)
		{
			GameObject iconObject = UnityEngine.Object.Instantiate(skillIconPrefab);
			tk2dBaseSprite iconSprite = iconObject.GetComponent<tk2dBaseSprite>();
			iconObject.transform.SetParent(skillIconContainer);
			iconObject.transform.localPosition = new Vector3(i * 58.2f, 0f, 0f);
			iconSprite.SetSprite(slot.CreatureSkills[i].activeSprite);
			skillIcons[i] = iconSprite;
		}
		GameObject evolutionIconObject = UnityEngine.Object.Instantiate(skillIconPrefab);
		tk2dBaseSprite evolutionIconSprite = evolutionIconObject.GetComponent<tk2dBaseSprite>();
		evolutionIconObject.transform.SetParent(skillIconContainer);
		evolutionIconObject.transform.localPosition = new Vector3(slot.CreatureSkills.Length * 58.2f, 0f, 0f);
		evolutionIconSprite.SetSprite(MonoSingleton<SpriteSettingManager>.Instance.uiQueenEvolutionSprite);
		skillIcons[slot.CreatureSkills.Length] = evolutionIconSprite;
		UpdateCreatureSkills(slot);
	}

	/// <summary>
	/// Icons for learned skills (index below CurrentSkillUnlock) are shown white, the next one is
	/// shown dark grey, and later ones are hidden. The evolution icon at the last index has no
	/// skill, so HasIndex skips it and it is handled after the loop.
	/// </summary>
	public void UpdateCreatureSkills(AutoCreatureSlot slot)
	{
		for (int i = 0; i < skillIcons.Length; i++)
		{
			if (!slot.CreatureSkills.HasIndex(i))
			{
				continue;
			}
			if (slot.CurrentSkillUnlock > i)
			{
				skillIcons[i].gameObject.SetActive(true);
				skillIcons[i].color = Color.white;
			}
			else if (slot.CurrentSkillUnlock == i)
			{
				skillIcons[i].gameObject.SetActive(true);
				skillIcons[i].color = new Color(0.2f, 0.2f, 0.2f);
			}
			else
			{
				skillIcons[i].gameObject.SetActive(false);
			}
		}
		// The evolution icon appears, dimmed, only once every skill is unlocked and the creature
		// has not evolved yet.
		if (!slot.IsEvolved && slot.CreatureSkills.Length <= slot.CurrentSkillUnlock)
		{
			skillIcons[skillIcons.Length - 1].gameObject.SetActive(true);
			skillIcons[skillIcons.Length - 1].color = new Color(0.2f, 0.2f, 0.2f);
		}
		else
		{
			skillIcons[skillIcons.Length - 1].gameObject.SetActive(false);
		}
		// Places the text over the icon slot at index CurrentSkillUnlock, converted from container
		// space to world space. Example: CurrentSkillUnlock 2 gives a local x of 2*58.2+27.6 =
		// 144.0.
		nextSkillText.transform.SetPositionX(skillIconContainer.TransformPoint(slot.CurrentSkillUnlock * 58.2f + 27.6f, 0f, 0f).x);
		// Shows the level needed for the next skill, or else the evolve level once all skills are
		// learned, or else nothing.
		if (slot.NextCreatureSkill != null)
		{
			nextSkillText.SetText(string.Format(Language.Get("ui_textformat_level_2lines", "Game"), slot.NextCreatureSkillLevelRequirement));
		}
		else if (!slot.IsEvolved && slot.CreatureSkills.Length <= slot.CurrentSkillUnlock)
		{
			nextSkillText.SetText(string.Format(Language.Get("ui_textformat_level_2lines", "Game"), slot.EvolveLevel));
		}
		else
		{
			nextSkillText.SetText(string.Empty);
		}
	}

	public void UpdateUpgradeButton(AutoCreatureSlot slot)
	{
		if (slot == null)
		{
			return;
		}
		string increaseDpsFormat = Language.Get("ui_textformat_increasedps", "Game");
		// The shown gain is the damage at the next level minus the current final DPS.
		BigNumber dpsIncrease = FormulaCalculations.CalculateCreatureDamage(slot, (int)slot.Level + 1, true);
		dpsIncrease -= slot.FinalDPS;
		upgradeButton.UpdateGoldText(nextUpgradeCost);
		upgradeButton.UpdateButtonText2(string.Format(increaseDpsFormat, NumberUtils.ToGameDisplayString(dpsIncrease)));
		// Affordability is checked against displayed gold. The alert icon turns on only for an
		// affordable level-0 slot, turns off when the upgrade is unaffordable, and otherwise stays
		// as it was.
		if (PlayerSystem.Instance.DisplayedGold >= nextUpgradeCost)
		{
			upgradeButton.IsEnabled = true;
			if ((int)slot.Level == 0)
			{
				alertIcon.SetActive(true);
			}
		}
		else
		{
			upgradeButton.IsEnabled = false;
			alertIcon.SetActive(false);
		}
		// The extra panel's tiers depend on gold too, so they are recomputed only while the panel
		// is visible.
		if (extraUpgradeButtonsContainer.activeSelf)
		{
			UpdateExtraButtons();
		}
	}

	/// <summary>
	/// Builds up to three tiers of levels: 10, 100 and 1000. Starting at the current level, it adds
	/// the per-level costs until gold runs out. A tier that is reached in full records its summed
	/// cost. When gold runs out partway, the tier in progress is cut down to the affordable count
	/// if that count is at least half the tier (5, 50 or 500) or is 2 to 4, and it becomes the max
	/// tier.
	/// </summary>
	private void UpdateExtraButtons()
	{
		CreatureSlot creatureSlot = ownerSlot;
		int tierIndex = 0;
		BigNumber affordableCost;
		affordableCost = new BigNumber();
		int affordableLevels = 0;
		BigNumber accumulatedCost;
		accumulatedCost = new BigNumber();
		int availableTierCount = 0;
		int maxTierIndex = -1;
		int tierCount = 3;
		int[] tierLevels = new int[tierCount];
		BigNumber[] tierCosts = new BigNumber[tierCount];
		int currentLevel = (int)creatureSlot.Level;
		for (int i = 0; i < tierCount; i++)
		{
			tierLevels[i] = Mathf.RoundToInt(Mathf.Pow(10f, i + 1));
			tierCosts[i] = default(BigNumber);
		}
		// Example: gold covers 7 levels. Levels 0..6 pass, and at j=7 the sum is too high; 7 >= 5,
		// so tier 0 becomes 7 levels at the cost of those 7 and is labelled as the max. With 30
		// affordable levels, tier 0 records 10 levels at j=9. At j=30, 30 < 50, so tier 1 is
		// dropped and only "+10" remains.
		for (int j = 0; j < tierLevels[tierCount - 1]; j++)
		{
			accumulatedCost = BigNumber.Round(accumulatedCost + FormulaCalculations.CalculateCreatureUpgradeCost(creatureSlot, currentLevel + j));
			if (PlayerSystem.Instance.DisplayedGold < accumulatedCost)
			{
				if (j >= Mathf.RoundToInt(tierLevels[tierIndex] * 0.5f) || (j > 1 && j < 5))
				{
					tierLevels[tierIndex] = j;
					// The failing level's cost is subtracted again, so the tier cost covers only
					// the j levels that were affordable.
					tierCosts[tierIndex] = BigNumber.Round(accumulatedCost - FormulaCalculations.CalculateCreatureUpgradeCost(creatureSlot, currentLevel + j));
					maxTierIndex = tierIndex;
				}
				break;
			}
			affordableCost = accumulatedCost;
			affordableLevels = j + 1;
			if (affordableLevels == tierLevels[tierIndex])
			{
				tierCosts[tierIndex] = affordableCost;
				tierIndex++;
			}
		}
		for (int k = 0; k < tierCount; k++)
		{
			// Tiers with no recorded cost get zero levels and are not counted as available.
			if (tierCosts[k] == BigNumber.ZERO)
			{
				tierLevels[k] = 0;
			}
			else
			{
				availableTierCount++;
			}
		}
		// Closes the panel when not even one tier is affordable, for example when gold covers only
		// one level.
		if (availableTierCount < 1)
		{
			extraUpgradeButtonsContainer.SetActive(false);
		}
		for (int l = 0; l < extraUpgradeButtons.Length; l++)
		{
			if (l < availableTierCount)
			{
				// With more tiers than buttons the lowest tiers are skipped. Example: 3 tiers and
				// 2 buttons give offset 1, so the buttons show tiers 1 and 2.
				int tierOffset = Mathf.Max(availableTierCount - extraUpgradeButtons.Length, 0);
				extraUpgradeButtons[l].upgradeLevels = tierLevels[l + tierOffset];
				if (l + tierOffset == maxTierIndex)
				{
					extraUpgradeButtons[l].UpdateButtonText2(string.Format(Language.Get("ui_textformat_maxincrease", "Game"), extraUpgradeButtons[l].upgradeLevels));
				}
				else
				{
					extraUpgradeButtons[l].UpdateButtonText2("+" + extraUpgradeButtons[l].upgradeLevels);
				}
				extraUpgradeButtons[l].UpdateGoldText(tierCosts[l + tierOffset]);
				extraUpgradeButtons[l].gameObject.SetActive(true);
			}
			else
			{
				extraUpgradeButtons[l].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Refreshes only when a next skill is due and the slot is not veteran. In that case the button
	/// is enabled with white text if displayed gold covers the cost, and disabled with yellow text
	/// if not.
	/// </summary>
	public void UpdateLearnSkillButton(AutoCreatureSlot slot)
	{
		if (slot == null)
		{
			return;
		}
		if (slot.IsNextSkillRequirementMet && slot.NextCreatureSkill != null && !slot.IsVeteran)
		{
			BigNumber skillCost = FormulaCalculations.CalculateAutoCreatureSkillCost(slot, slot.NextCreatureSkillLevelRequirement);
			learnSkillButton.UpdateCostText(skillCost);
			learnSkillButton.UpdateButtonText2(slot.NextCreatureSkill.Name);
			if (skillCost <= PlayerSystem.Instance.DisplayedGold)
			{
				learnSkillButton.IsEnabled = true;
				learnSkillButton.setAllTextColor(Color.white);
			}
			else
			{
				learnSkillButton.IsEnabled = false;
				learnSkillButton.setAllTextColor(Color.yellow);
			}
		}
	}

	/// <summary>
	/// When evolution is due, it also closes the extra upgrade panel. It prices the evolution at
	/// EvolveLevel and enables the button only if displayed gold covers it.
	/// </summary>
	public void UpdateEvolveButton(AutoCreatureSlot slot)
	{
		if (slot.IsEvolveRequirementMet)
		{
			BigNumber evolutionCost = FormulaCalculations.CalculateAutoCreatureEvolutionCost(slot, slot.EvolveLevel);
			extraUpgradeButtonsContainer.SetActive(false);
			evolveButton.UpdateCostText(evolutionCost);
			if (evolutionCost <= PlayerSystem.Instance.DisplayedGold)
			{
				evolveButton.IsEnabled = true;
				evolveButton.setAllTextColor(Color.white);
			}
			else
			{
				evolveButton.IsEnabled = false;
				evolveButton.setAllTextColor(Color.yellow);
			}
		}
	}

	public void UpdateImmortalButton(AutoCreatureSlot slot)
	{
		if (slot.IsAutoSkillUpgradeLevelMet && !slot.IsVeteran)
		{
			extraUpgradeButtonsContainer.SetActive(false);
			immortalButton.IsEnabled = true;
			immortalButton.setAllTextColor(Color.white);
		}
	}

	private void ListItemClickHandler(tk2dUIItem uiItem)
	{
		MonoSingleton<UIManager>.Instance.ShowAutoCreatureDetailsPopUp(ownerSlot);
	}

	private void UpgradeButtonClickHandler(tk2dUIItem uiItem)
	{
		// The level count comes from whichever UpgradeButton was clicked: the main one or one of
		// the extra tiers.
		int upgradeLevels = uiItem.GetComponent<UpgradeButton>().upgradeLevels;
		if (!ownerSlot.IsEvolved)
		{
			// Before evolution, the levels are capped at the evolve level. Example: EvolveLevel
			// 100, level 95 and a +10 tier give 5 levels.
			int remainingLevels = ownerSlot.EvolveLevel - (int)ownerSlot.Level;
			if (upgradeLevels > remainingLevels)
			{
				upgradeLevels = remainingLevels;
			}
		}
		UpgradeSystem.UpgradeCreature(ownerSlot, upgradeLevels);
		// A veteran slot learns every skill whose requirement is met right away. Each one counts
		// toward the statistic, and this method deducts no gold for them.
		if (ownerSlot.IsVeteran)
		{
			while (ownerSlot.IsNextSkillRequirementMet && ownerSlot.NextCreatureSkill != null)
			{
				AutoCreatureSystem.Instance.LearnNextSkill(ownerSlot);
				MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedQueenSkillsLearned);
			}
			UpdateButtons();
			UpdateCreatureSkills(ownerSlot);
		}
		RecalculateNextUpgradeCost();
		Vector3 position = frameToggleSprite.transform.position;
		position.y = creatureIconLayout.GetBoundsBottom();
		MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.AutoCreature_LevelUp, position, null, null, transform);
		alertIcon.SetActive(false);
		// Restarts the extra panel's timeout.
		previousUpgradeButtonClickTime = Time.time;
	}

	private void LearnSkillButtonClickHandler(tk2dUIItem uiItem)
	{
		if (ownerSlot.NextCreatureSkill == null)
		{
			return;
		}
		BigNumber skillCost = FormulaCalculations.CalculateAutoCreatureSkillCost(ownerSlot, ownerSlot.NextCreatureSkillLevelRequirement);
		// Both the displayed and the real gold must cover the cost, and the cost is then taken
		// from both.
		if (!(skillCost > PlayerSystem.Instance.DisplayedGold) && !(skillCost > PlayerSystem.Instance.Gold))
		{
			AutoCreatureSystem.Instance.LearnNextSkill(ownerSlot);
			PlayerSystem.Instance.AddGold(-skillCost);
			PlayerSystem.Instance.AddDisplayedGold(-skillCost);
			MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedQueenSkillsLearned);
			// Read after learning, so CurrentSkillUnlock - 1 selects the icon the effect is placed
			// on, offset 27.6 right and SKILL_ICON_SIZE down.
			Vector3 position = skillIcons[ownerSlot.CurrentSkillUnlock - 1].transform.position;
			position += new Vector3(27.6f, -SKILL_ICON_SIZE, 0f);
			MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.Creature_LearnSkill, position, null, null, transform);
			UpdateButtons();
			UpdateCreatureSkills(ownerSlot);
		}
	}

	private void EvolveButtonClickHandler(tk2dUIItem uiItem)
	{
		if (!ownerSlot.IsEvolved)
		{
			BigNumber evolutionCost = FormulaCalculations.CalculateAutoCreatureEvolutionCost(ownerSlot, ownerSlot.EvolveLevel);
			if (!(evolutionCost > PlayerSystem.Instance.DisplayedGold) && !(evolutionCost > PlayerSystem.Instance.Gold))
			{
				ownerSlot.Evolve();
				PlayerSystem.Instance.AddGold(-evolutionCost);
				PlayerSystem.Instance.AddDisplayedGold(-evolutionCost);
				UpdateCreatureSkills(ownerSlot);
				// Stats, display and buttons change after evolving, so all three are flagged for
				// the next LateUpdate rather than redrawn here.
				isCreatureStatInfoRequireUpdate = true;
				isCreatureDisplayInfoRequireUpdate = true;
				isButtonsRequireUpdate = true;
				Vector3 position = frameToggleSprite.transform.position;
				position.y = creatureIconLayout.GetBoundsBottom();
				MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.AutoCreature_LevelUp, position, null, null, transform);
			}
		}
	}

	private void ImmortalButtonClickHandler(tk2dUIItem uIItem)
	{
		if (!ownerSlot.IsVeteran)
		{
			ownerSlot.SetVeteran();
			isCreatureDisplayInfoRequireUpdate = true;
			Vector3 position = frameToggleSprite.transform.position;
			position.y = creatureIconLayout.GetBoundsBottom();
			MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.AutoCreature_LevelUp, position, null, null, transform);
			UpdateButtons();
		}
	}

	private void PlayerGoldUpdatedHandler()
	{
		isButtonsRequireUpdate = true;
	}

	/// <summary>
	/// Ends the press on the item before opening the panel.
	/// </summary>
	private void UpgradeButtonLongPressHandler(tk2dUIItem uiItem)
	{
		uiItem.Exit();
		uiItem.Release();
		ShowExtraUpgradeButtons();
	}

	private void UpgradeButtonDoubleClickHandler(tk2dUIItem uiItem)
	{
		ShowExtraUpgradeButtons();
	}

	/// <summary>
	/// Brings the buttons to local z -0.25, fills the tiers and starts the timeout that
	/// UpdateHandler checks.
	/// </summary>
	private void ShowExtraUpgradeButtons()
	{
		buttonsContainer.SetLocalPositionZ(-0.25f);
		UpdateExtraButtons();
		extraUpgradeButtonsContainer.SetActive(true);
		previousUpgradeButtonClickTime = Time.time;
	}

	/// <summary>
	/// Price of the level above the current one, i.e. the cost at the slot's current level index.
	/// </summary>
	public void RecalculateNextUpgradeCost()
	{
		nextUpgradeCost = FormulaCalculations.CalculateCreatureUpgradeCost(ownerSlot, (int)ownerSlot.Level);
	}

	/// <summary>
	/// isActive must be set before the thumbnail update, because UpdateCreatureThumbnail reads it
	/// to choose the grayscale sprite.
	/// </summary>
	public void SetActive(bool active)
	{
		Init();
		isActive = active;
		UpdateCreatureThumbnail(ownerSlot.CreatureThumbnailSprite);
		if (active)
		{
			upgradeButton.ShowUpgradeText();
		}
		else
		{
			upgradeButton.ShowUnlockText();
		}
		backgroundToggleSprite.IsEnabled = active;
		frameToggleSprite.IsEnabled = active;
	}

	/// <summary>
	/// Shows at most one of the three digging sprites and kills tweens on the ones it hides. The
	/// IsTweening checks stop repeated calls from stacking a second looping sequence. SetTarget
	/// ties each sequence to its transform, so DOKill and IsTweening find it.
	/// </summary>
	public void UpdateDiggingIndicator()
	{
		if (ownerSlot == null)
		{
			return;
		}
		switch (ownerSlot.CurrentDiggingState)
		{
		case AutoCreatureSlot.DiggingState.Locked:
			diggingAvailableSpriteObject.SetActiveWithCheck(false);
			diggingProgressSpriteObject.SetActiveWithCheck(false);
			diggingCompleteSpriteObject.SetActiveWithCheck(false);
			diggingCompleteSpriteObject.transform.DOKill();
			diggingProgressSpriteObject.transform.DOKill();
			break;
		case AutoCreatureSlot.DiggingState.Available:
			diggingAvailableSpriteObject.SetActiveWithCheck(true);
			diggingProgressSpriteObject.SetActiveWithCheck(false);
			diggingCompleteSpriteObject.SetActiveWithCheck(false);
			diggingCompleteSpriteObject.transform.DOKill();
			diggingProgressSpriteObject.transform.DOKill();
			break;
		case AutoCreatureSlot.DiggingState.InProgress:
			diggingAvailableSpriteObject.SetActiveWithCheck(false);
			diggingProgressSpriteObject.SetActiveWithCheck(true);
			diggingCompleteSpriteObject.SetActiveWithCheck(false);
			diggingCompleteSpriteObject.transform.DOKill();
			if (!DOTween.IsTweening(diggingProgressSpriteObject.transform))
			{
				diggingProgressSpriteObject.transform.localEulerAngles = Vector3.zero;
				// Turns -180 degrees relative over 1 s and then waits 1.5 s, looping forever.
				// Incremental looping lets each turn continue from the previous end angle.
				DOTween.Sequence().Append(diggingProgressSpriteObject.transform.DORotate(new Vector3(0f, 0f, -180f), 1f).SetRelative()).AppendInterval(1.5f)
					.SetTarget(diggingProgressSpriteObject.transform)
					.SetLoops(-1, LoopType.Incremental);
			}
			break;
		case AutoCreatureSlot.DiggingState.Completed:
			diggingAvailableSpriteObject.SetActiveWithCheck(false);
			diggingProgressSpriteObject.SetActiveWithCheck(false);
			diggingCompleteSpriteObject.SetActiveWithCheck(true);
			diggingProgressSpriteObject.transform.DOKill();
			if (!DOTween.IsTweening(diggingCompleteSpriteObject.transform))
			{
				// Resets to y = -128, then punches 15 units up over 1 s with 5 vibrations and no
				// elasticity, pauses 1 s, and repeats forever.
				diggingCompleteSpriteObject.transform.SetLocalPositionY(-128f);
				DOTween.Sequence().Append(diggingCompleteSpriteObject.transform.DOPunchPosition(new Vector3(0f, 15f, 0f), 1f, 5, 0f)).AppendInterval(1f)
					.SetTarget(diggingCompleteSpriteObject.transform)
					.SetLoops(-1);
			}
			break;
		}
	}
}
