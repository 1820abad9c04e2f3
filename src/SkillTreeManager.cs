using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skill tree panel, opened from the HUD, with the skill points the player holds: its tree tab holds the skill
/// shop, its lab tab the gene lab, where the upgrade skill picked shows in the detail panel, whose button buys its next
/// level while the points cover it and it is below its max level. The tutorial shows its tutorial pop-ups and gives
/// the free skill points.
/// </summary>
public class SkillTreeManager : MonoSingleton<SkillTreeManager>
{
    public GameObject skillTreeObject;
    public SkillTreeMenuTabButton treeButton;
    public SkillTreeMenuTabButton labButton;
    public SpriteButton closeButton;
    public tk2dTextMesh skillPointsText;
    public GameObject treeTab;
    public GameObject labTab;
    public SkillShopItem shopItemPrefab;
    public SkillLabUpgradeItem labItemPrefab;
    public SkillLabUpgradeUI labUpgradeUI;
    public Transform tutorialArrowTransform;
    public SkillTreeTutorialPopUp skillTreeTutorialPopUp;
    public GameObject geneLabTutorialPopUp;
    public int freeSkillPoints;

    public event Action OnShown;

    private readonly List<SkillLabUpgradeItem> labItems = new List<SkillLabUpgradeItem>();
    private SkillManager.UpgradeSkill selectedUpgradeSkill;

    protected override void init()
    {
        base.init();
        SkillManager skills = MonoSingleton<SkillManager>.Instance;
        for (int i = 0; i < skills.ShopSkills.Count; i++)
        {
            SkillShopItem item = Instantiate(shopItemPrefab, treeTab.transform);
            item.name = "item" + i;
            item.gameObject.SetActive(true);
            item.SetShopSkill(skills.ShopSkills[i]);
            item.OnBuyButtonClick += shopItem => skills.Buy(shopItem.CurrentShopSkill);
        }
        for (int i = 0; i < skills.UpgradeSkills.Count; i++)
        {
            SkillLabUpgradeItem item = Instantiate(labItemPrefab, labTab.transform);
            item.name = "item" + i;
            item.gameObject.SetActive(true);
            item.SetUpgradeSkill(skills.UpgradeSkills[i]);
            item.OnClick += SelectUpgradeSkill;
            labItems.Add(item);
        }
        treeButton.OnClick += () => ShowTab(true);
        labButton.OnClick += () => ShowTab(false);
        closeButton.OnClick += () => skillTreeObject.SetActive(false);
        labUpgradeUI.OnUpgradeButtonClick += () => skills.Upgrade(selectedUpgradeSkill);
        skills.OnSkillPointsUpdated += UpdateSkillPoints;
        SelectUpgradeSkill(labItems[0]);
    }

    public void ShowTree()
    {
        skillTreeObject.SetActive(true);
        ShowTab(true);
        if (OnShown != null)
        {
            OnShown();
        }
    }

    /// <summary>The tree's tab or the lab's; the button of the tab shown is disabled.</summary>
    private void ShowTab(bool isTree)
    {
        treeTab.SetActive(isTree);
        labTab.SetActive(!isTree);
        treeButton.IsEnabled = !isTree;
        labButton.IsEnabled = isTree;
    }

    private void SelectUpgradeSkill(SkillLabUpgradeItem selected)
    {
        labItems.ForEach(item => item.ToggleSelect(item == selected));
        selectedUpgradeSkill = selected.CurrentUpgradeSkill;
        UpdateSkillPoints();
    }

    private void UpdateSkillPoints()
    {
        skillPointsText.SetText(MonoSingleton<SkillManager>.Instance.SkillPoints.ToString());
        labUpgradeUI.UpdateUI(selectedUpgradeSkill);
        labUpgradeUI.ToggleUpgradeButton(MonoSingleton<SkillManager>.Instance.CanUpgrade(selectedUpgradeSkill));
    }

    public void ShowTutorialPopUp1()
    {
        skillTreeTutorialPopUp.ShowSkillTreeTutorialPopUp();
    }

    public void ShowTutorialPopUp2()
    {
        skillTreeTutorialPopUp.ShowSkillPointTutorialPopUp();
    }

    /// <summary>The skill points a first visit gives, bursting from the panel.</summary>
    public void GiveFreeSkillPoints()
    {
        MonoSingleton<SkillManager>.Instance.AddSkillPoints(freeSkillPoints);
        MonoSingleton<UIManager>.Instance.ShowSkillPointExplosionEffect(freeSkillPoints, skillPointsText.transform.position, null);
    }

    public void ShowGeneLabTutorialPopUp()
    {
        geneLabTutorialPopUp.SetActive(true);
    }

    public void HideGeneLabTutorialPopUp()
    {
        geneLabTutorialPopUp.SetActive(false);
    }
}
