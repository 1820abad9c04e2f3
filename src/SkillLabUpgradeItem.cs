/*
 * One selectable upgrade entry: it remembers an upgrade skill, shows its icon and toggles a
 * highlight. It re-raises the UI item's click as OnClick carrying itself, so a list owner can tell
 * which entry was picked.
 */
using UnityEngine;
using System;

public class SkillLabUpgradeItem : MonoBehaviour 
{
	public event Action<SkillLabUpgradeItem> OnClick;

	public tk2dBaseSprite iconSprite;
	public tk2dUIItem uiItem;
	public GameObject selectedHighlightObject;

	public SkillManager.UpgradeSkill CurrentUpgradeSkill { get; private set; }

	void Awake()
	{
		uiItem.OnClick += UiItemClickHandler;
	}

	void UiItemClickHandler()
	{
		if (OnClick != null)
		{
			OnClick(this);
		}
	}

	public void ToggleSelect(bool isSelected)
	{
		selectedHighlightObject.SetActive(isSelected);
	}

	public void SetUpgradeSkill(SkillManager.UpgradeSkill upgradeSkill)
	{
		CurrentUpgradeSkill = upgradeSkill;
		iconSprite.SetSprite(upgradeSkill.settings.icon);
	}
}
