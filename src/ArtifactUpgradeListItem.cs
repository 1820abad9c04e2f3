/*
 * Shows one owned artifact and lets the player upgrade or sell it. The list fills it through
 * AssignArtifact, and the item also redraws its upgrade button whenever the displayed relics
 * change, so the button follows the player's balance. Both clicks hand the work to
 * ArtifactManager, then sync the displayed relics to the held ones.
 */
using System.Linq;
using Evmevan;
using UnityEngine;

/// <summary>
/// An owned artifact in its list: its name, level and bonuses, its set's bonus, the button that upgrades it with
/// relics (until its level cap) and the one that sells it back for the relics it shows.
/// </summary>
public class ArtifactUpgradeListItem : MonoBehaviour
{
    public tk2dSprite iconSprite;
    public tk2dTextMesh nameText;
    public tk2dTextMesh levelText;
    public tk2dTextMesh bonusText;
    public tk2dTextMesh setText;
    public BuyButton upgradeButton;
    public BuyButton sellButton;

    private Artifact artifact;

    private void Awake()
    {
        upgradeButton.OnClick += UpgradeButtonClickHandler;
        sellButton.OnClick += SellButtonClickHandler;
        // Subscribed before any artifact is assigned, so the event can reach UpdateUpgradeButton
        // while artifact is still null.
        PlayerSystem.Instance.OnDisplayedRelicsUpdated += UpdateUpgradeButton;
    }

    public void AssignArtifact(Artifact assignedArtifact)
    {
        artifact = assignedArtifact;
        iconSprite.SetSprite(artifact.Icon);
        nameText.SetText(artifact.Name);
        levelText.SetText(string.Format(Language.Get("ui_textformat_level_colored"), (int)artifact.Level, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
        bonusText.SetText(string.Join("\n", artifact.GetStats(true).Select(stat => stat.GetDescription(true))));
        ArtifactSet set = artifact.parentSet;
        setText.SetText(string.Format(Language.Get(set.IsSetComplete ? "ui_textformat_artifactset_complete" : "ui_textformat_artifactset"), set.Name, set.SetStatBonus.GetDescription(true)));
        sellButton.UpdateCostText(MonoSingleton<ArtifactManager>.Instance.CalculateSellArtifactRelicRegained(artifact));
        UpdateUpgradeButton();
    }

    private BigNumber UpgradeCost
    {
        get { return FormulaCalculations.CalculateUpgradeArtifactCost(artifact.Level, artifact.CostFactorX, artifact.CostFactorY); }
    }

    private void UpdateUpgradeButton()
    {
        // Covers a relics update that arrives before the first AssignArtifact.
        if (artifact == null)
        {
            return;
        }
        upgradeButton.costIconText.gameObject.SetActive(!artifact.IsLevelMaxed);
        upgradeButton.UpdateCostText(UpgradeCost);
        upgradeButton.UpdateButtonText2(artifact.IsLevelMaxed ? Language.Get("ui_text_maxlevel") : string.Empty);
        // Enabled against the displayed relics, which may differ from the held ones until they are
        // synced; the click handler checks the held relics again.
        upgradeButton.IsEnabled = !artifact.IsLevelMaxed && PlayerSystem.Instance.DisplayedRelics >= UpgradeCost;
    }

    private void UpgradeButtonClickHandler()
    {
        // Read once, so the amount taken from the player and the amount passed to UpgradeArtifact
        // are the same value.
        BigNumber cost = UpgradeCost;
        // Checks the held Relics rather than the displayed ones, so a click never spends more than
        // the player holds.
        if (artifact.IsLevelMaxed || cost > PlayerSystem.Instance.Relics)
        {
            return;
        }
        PlayerSystem.Instance.AddRelics(-cost);
        PlayerSystem.Instance.SyncDisplayedRelics();
        MonoSingleton<ArtifactManager>.Instance.UpgradeArtifact(artifact, cost, 1);
    }

    private void SellButtonClickHandler()
    {
        MonoSingleton<ArtifactManager>.Instance.SellArtifact(artifact);
        PlayerSystem.Instance.SyncDisplayedRelics();
    }
}
