/*
 * Detail panel for one upgrade skill: UpdateUI fills the icon, name, level, description, cost and
 * per-level bonus. The upgrade button's click is re-raised as OnUpgradeButtonClick for the owner
 * to handle.
 */
using UnityEngine;
using System;
using Evmevan;

public class SkillLabUpgradeUI : MonoBehaviour
{
	public event Action OnUpgradeButtonClick;

	public tk2dBaseSprite iconSprite;
	public tk2dTextMesh nameText;
	public tk2dTextMesh levelText;
	public tk2dTextMesh descriptionText;
	public SpriteButton upgradeButton;
	public IconText upgradeCostText;
	public tk2dTextMesh upgradeBonusText;

	void Start()
	{
		upgradeButton.OnClick += UpgradeButtonClickHandler;
	}

	void UpgradeButtonClickHandler()
	{
		if (OnUpgradeButtonClick != null)
		{
			OnUpgradeButtonClick();
		}
	}

	public void UpdateUI(SkillManager.UpgradeSkill upgradeSkill)
	{
		//name
		iconSprite.SetSprite(upgradeSkill.settings.icon);
		// The level line passes the level, a highlight color code and white's color code to a
		// localized format string. The description format receives the skill stat's amount as its
		// first argument.
		nameText.SetText(upgradeSkill.settings.Name);

		//level
		levelText.SetText(string.Format(Language.Get("ui_textformat_level_colored", "Game"), upgradeSkill.Level, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));

		//description
		descriptionText.SetText(string.Format(upgradeSkill.settings.DescriptionFormat, upgradeSkill.SkillStat.amount));

		//cost
		upgradeCostText.SetText(upgradeSkill.CostPerLevel.ToString());

		//bonus
		upgradeBonusText.SetText(upgradeSkill.settings.BonusPerLevel);
	}

	/// <summary>
	/// The panel only forwards this; the owner decides when upgrading is allowed.
	/// </summary>
	public void ToggleUpgradeButton(bool enabled)
	{
		upgradeButton.IsEnabled = enabled;
	}
}
