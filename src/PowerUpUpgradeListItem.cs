/*
 * Binds one power-up to its row. AssignPowerUp must run first: it stores the power-up, wires both
 * buttons, and subscribes UpdateInfo to displayed-gold changes and to the first creature slot's
 * stat recalculation. UpdateInfo rebuilds every text and button state from the power-up each time,
 * and the click handler spends gold, raises the level by one and redraws.
 */
using Evmevan;
using UnityEngine;

/// <summary>
/// A power-up in its list: its name, level and what it does, the button that unlocks it (from the crab level its
/// data requires) and then upgrades it with gold, and from its talent level the button that switches its talent.
/// </summary>
public class PowerUpUpgradeListItem : MonoBehaviour
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh levelText;
    public tk2dTextMesh descriptionText;
    public UpgradeButton upgradeButton;
    public SpriteButton talentButton;

    private PowerUp powerUp;

    public void AssignPowerUp(PowerUp assignedPowerUp)
    {
        powerUp = assignedPowerUp;
        nameText.SetText(powerUp.powerUpData.Name);
        upgradeButton.OnClick += UpgradeButtonClickHandler;
        talentButton.OnClick += powerUp.SelectNextTalent;
        PlayerSystem.Instance.OnDisplayedGoldUpdated += UpdateInfo;
        PlayerCreatureSystem.Instance.CreatureSlots[0].OnStatsRecalculated += slot => UpdateInfo();
        UpdateInfo();
    }

    private bool IsUnlockable
    {
        get { return PlayerCreatureSystem.Instance.GetCrabUpgradeLevel() >= powerUp.powerUpData.unlockLevelRequirement; }
    }

    private void UpdateInfo()
    {
        levelText.SetText(string.Format(Language.Get("ui_textformat_level_colored"), powerUp.level, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
        descriptionText.SetText(string.Format(Language.Get(powerUp.powerUpData.description), powerUp.GetValue(PowerUp.State.ActiveSpecial), powerUp.Duration));
        BigNumber cost = FormulaCalculations.CalculatePowerUpUpgradeCost(powerUp, 1);
        upgradeButton.UpdateGoldText(cost);
        // Once the crab level is reached, the requirement line is cleared with an empty string.
        upgradeButton.UpdateButtonText2(IsUnlockable ? string.Empty : string.Format(Language.Get("ui_textformat_unlock_requirement"), powerUp.powerUpData.unlockLevelRequirement));
        // The button follows displayed gold, but the click handler checks real gold again before
        // spending.
        upgradeButton.IsEnabled = IsUnlockable && PlayerSystem.Instance.DisplayedGold >= cost;
        talentButton.gameObject.SetActiveWithCheck(powerUp.IsTalentRequirementMet);
        if (powerUp.IsLocked)
        {
            upgradeButton.ShowUnlockText();
        }
        else
        {
            upgradeButton.ShowUpgradeText();
        }
    }

    private void UpgradeButtonClickHandler()
    {
        // The cost is taken before Upgrade, since the level it depends on changes there.
        BigNumber cost = FormulaCalculations.CalculatePowerUpUpgradeCost(powerUp, 1);
        // With a cost of 100 and 80 gold, the click returns and nothing is spent.
        if (!IsUnlockable || cost > PlayerSystem.Instance.Gold)
        {
            return;
        }
        // Both totals are lowered by the same cost, so the displayed gold stays in step with the
        // real gold.
        PlayerSystem.Instance.AddGold(-cost);
        PlayerSystem.Instance.AddDisplayedGold(-cost);
        powerUp.Upgrade(1);
        UpdateInfo();
    }
}
