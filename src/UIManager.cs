using DG.Tweening;
using Evmevan;
using UnityEngine;

/// <summary>
/// The HUD over the game world: the gold, the relics, the distance, the monster's health and a boss's time; the
/// button that opens the menu; the upgrade menu with its crab, queen, power-up and artifact tabs; the monster gold
/// boost button; the queen unlock banner and details, the offline gold and progress and the general message pop-ups;
/// and the numbers and words that float up from hits.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    private const float floatingTextRise = 100f;
    private const float floatingTextDuration = 1f;

    public SpriteButton menuButton;
    public tk2dTextMesh goldText;
    public tk2dTextMesh relicsText;
    public tk2dTextMesh progressText;
    public tk2dTextMesh monsterHealthText;
    public tk2dTextMesh bossTimerText;
    public SpriteButton fightBossButton;
    public SpriteButton openUpgradeMenuButton;
    public GameObject upgradeMenu;
    public SpriteButton openCrabTabButton;
    public SpriteButton openQueenTabButton;
    public AlertIcon queenTabAlertIcon;
    public GameObject uiPlayerCreatureList;
    public GameObject uiAutoCreatureList;
    public SpriteButton artifactsTabButton;
    public GameObject uiArtifactList;
    public BuyButton buyArtifactButton;
    public SpriteButton openPowerUpTabButton;
    public GameObject uiPowerUpList;
    public MonsterGoldBoostButton monsterGoldBoostButton;
    public MonsterGoldBoostPopUp monsterGoldBoostPopUp;
    public OfflineGoldPopUp offlineGoldPopUp;
    public OfflineProgressPopUp offlineProgressPopUp;
    public GeneralMessagePopUp generalMessagePopUp;
    public AutoCreatureDetailsPopUp autoCreatureDetailsPopUp;
    public CrabUnlockedMessage crabUnlockedMessage;

    protected override void init()
    {
        base.init();

        menuButton.OnClick += ShowMenuPopUp;
        fightBossButton.OnClick += MonsterSystem.Instance.FightBoss;
        openUpgradeMenuButton.OnClick += ToggleMenu;
        openCrabTabButton.OnClick += ShowPlayerCreatureUpgradeList;
        openQueenTabButton.OnClick += ShowAutoCreatureUpgradeList;
        artifactsTabButton.OnClick += ShowArtifactUpgradeList;
        openPowerUpTabButton.OnClick += ShowPowerUpUpgradeList;
        buyArtifactButton.OnClick += BuyArtifact;
        PlayerSystem.Instance.OnDisplayedRelicsUpdated += UpdateBuyArtifactButton;
        ShowPlayerCreatureUpgradeList();
    }

    private void LateUpdate()
    {
        goldText.SetText(PlayerSystem.Instance.DisplayedGold.ToGameDisplayString());
        relicsText.SetText(string.Format(Language.Get("ui_textformat_relics"), PlayerSystem.Instance.DisplayedRelics.ToGameDisplayString()));
        progressText.SetText(string.Format(Language.Get("ui_textformat_distance"), (int)PlayerSystem.Instance.Progress));
        Monster monster = MonsterSystem.Instance.ActiveMonster;
        monsterHealthText.SetText(monster == null ? string.Empty : string.Format("{0}/{1}", monster.health.ToGameDisplayString(), monster.maxHealth.ToGameDisplayString()));
        bossTimerText.SetText(monster == null || monster.type != Monster.Type.Boss ? string.Empty : MonsterSystem.Instance.BossTimeLeft.ToString("0.0"));
        fightBossButton.gameObject.SetActiveWithCheck(MonsterSystem.Instance.IsBossFailed);
    }

    private void ShowMenuPopUp()
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.MENU);
    }

    /// <summary>Opens the upgrade menu.</summary>
    public void ShowMenu()
    {
        upgradeMenu.SetActive(true);
    }

    public void HideMenu()
    {
        upgradeMenu.SetActive(false);
    }

    public bool CheckIsMenuOpen()
    {
        return upgradeMenu.activeSelf;
    }

    private void ToggleMenu()
    {
        upgradeMenu.SetActive(!upgradeMenu.activeSelf);
    }

    public void ShowPlayerCreatureUpgradeList()
    {
        ShowList(uiPlayerCreatureList);
    }

    public void ShowAutoCreatureUpgradeList()
    {
        ShowList(uiAutoCreatureList);
    }

    public void ShowArtifactUpgradeList()
    {
        ShowList(uiArtifactList);
    }

    public void ShowPowerUpUpgradeList()
    {
        ShowList(uiPowerUpList);
    }

    /// <summary>The upgrade menu's tab shows that list and no other.</summary>
    private void ShowList(GameObject list)
    {
        uiPlayerCreatureList.SetActive(list == uiPlayerCreatureList);
        uiAutoCreatureList.SetActive(list == uiAutoCreatureList);
        uiArtifactList.SetActive(list == uiArtifactList);
        uiPowerUpList.SetActive(list == uiPowerUpList);
    }

    public void DisplayGeneralMessagePopUp(string title, string description, tk2dSpriteData icon)
    {
        generalMessagePopUp.Show(title, description, icon);
    }

    /// <summary>The next artifact's price in relics; the button works while one is left to buy and the relics cover it.</summary>
    public void UpdateBuyArtifactButton()
    {
        ArtifactManager artifacts = MonoSingleton<ArtifactManager>.Instance;
        int cost = FormulaCalculations.CalculateBuyArtifactCost(artifacts.ArtifactsCount);
        buyArtifactButton.UpdateCostText(cost);
        buyArtifactButton.IsEnabled = artifacts.ArtifactsCount < artifacts.TotalArtifactsCount && PlayerSystem.Instance.DisplayedRelics >= cost;
    }

    private void BuyArtifact()
    {
        int cost = FormulaCalculations.CalculateBuyArtifactCost(MonoSingleton<ArtifactManager>.Instance.ArtifactsCount);
        if (PlayerSystem.Instance.Relics < cost)
        {
            return;
        }
        PlayerSystem.Instance.AddRelics(-cost);
        PlayerSystem.Instance.SyncDisplayedRelics();
        MonoSingleton<ArtifactManager>.Instance.BuyArtifact(cost);
    }

    public void ShowAutoCreatureDetailsPopUp(AutoCreatureSlot slot)
    {
        autoCreatureDetailsPopUp.Show(slot);
    }

    public void DisplayDamageNumber(BigNumber damage, Vector3 position, bool isCritical)
    {
        DisplayFloatingText(isCritical ? "CriticalDamageText" : "DamageText", position).SetText(damage.ToGameDisplayString());
    }

    public void DisplayDodgeText(Vector3 position)
    {
        DisplayFloatingText("DodgeText", position);
    }

    public void DisplayBlockText(Vector3 position)
    {
        DisplayFloatingText("BlockText", position);
    }

    /// <summary>A text from the pool of that name, shown at the position; it floats up and goes after a second.</summary>
    private tk2dTextMesh DisplayFloatingText(string poolName, Vector3 position)
    {
        GameObject textObject = MonoSingleton<ObjectPoolManager>.Instance.GetPool(poolName).RequestObject();
        textObject.transform.position = position;
        textObject.SetActive(true);
        DOTween.To(() => textObject.transform.position, value => textObject.transform.position = value, position + Vector3.up * floatingTextRise, floatingTextDuration)
            .OnComplete(() => textObject.SetActive(false))
            .SetTarget(textObject.transform);
        return textObject.GetComponent<tk2dTextMesh>();
    }
}
