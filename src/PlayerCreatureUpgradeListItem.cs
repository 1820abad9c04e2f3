/*
 * Shows one player creature and turns taps into purchases and evolution choices.
 * AssignCreatureSlot hooks the buttons, the slot's stat and unlock events and the displayed-gold
 * event, then fills the display. Each recalculation caches the next level's cost, which gold
 * updates compare against without recomputing. Choosing an evolution records it on the slot, hides
 * the choices and shows the evolve button again only if a further tier is already reached.
 */
using Evmevan;
using UnityEngine;

/// <summary>
/// One of the player's creatures in the upgrade list: its name, level and damage, the button that buys its next
/// level, enabled while the displayed gold covers it, and from its next evolution tier's level the evolve button, which
/// shows that tier's evolutions as the collection shows them, one of which a tap chooses.
/// </summary>
public class PlayerCreatureUpgradeListItem : MonoBehaviour
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh levelText;
    public tk2dTextMesh damageText;
    public UpgradeButton upgradeButton;
    public BuyButton evolveButton;
    public EvolutionPopUpItem[] evolutionChoices;

    private CreatureSlot ownerSlot;
    /// <summary>
    /// Cached by the stats handler so that gold updates only need a comparison.
    /// </summary>
    private BigNumber nextUpgradeCost;

    public void AssignCreatureSlot(CreatureSlot slot)
    {
        ownerSlot = slot;
        upgradeButton.OnClickUIItem += UpgradeButtonClickHandler;
        evolveButton.OnClick += ShowEvolutionChoices;
        for (int i = 0; i < evolutionChoices.Length; i++)
        {
            // A copy made on each pass, so each handler keeps its own index and not the shared
            // loop variable.
            int choiceIndex = i;
            evolutionChoices[i].uiItem.OnClick += () => EvolutionChoiceClickHandler(choiceIndex);
        }
        ownerSlot.OnStatsRecalculated += OwnerSlotStatsRecalculatedHandler;
        ownerSlot.OnUnlocked += OwnerSlotStatsRecalculatedHandler;
        PlayerSystem.Instance.OnDisplayedGoldUpdated += UpdateUpgradeButton;
        // Fills the display now instead of waiting for the first event.
        OwnerSlotStatsRecalculatedHandler(slot);
    }

    private void OwnerSlotStatsRecalculatedHandler(CreatureSlot slot)
    {
        ColorSettingManager colors = MonoSingleton<ColorSettingManager>.Instance;
        nameText.SetText(ownerSlot.CreatureName);
        levelText.SetText(string.Format(Language.Get("ui_textformat_level_colored"), (int)ownerSlot.Level, colors.uiStatHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
        damageText.SetText(string.Format(Language.Get("ui_textformat_damage_colored"), ownerSlot.FinalDamage.ToGameDisplayString(), colors.uiStatHighlightColor2.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
        nextUpgradeCost = FormulaCalculations.CalculateCreatureUpgradeCost(ownerSlot, ownerSlot.Level);
        upgradeButton.UpdateGoldText(nextUpgradeCost);
        // The difference between the damage one level up and the current final damage, for example
        // 150 against 120 shows 30.
        BigNumber damageIncrease = FormulaCalculations.CalculateCreatureDamage(ownerSlot, ownerSlot.Level + 1, false) - ownerSlot.FinalDamage;
        upgradeButton.UpdateButtonText2(string.Format(Language.Get("ui_textformat_increasedamage"), damageIncrease.ToGameDisplayString()));
        if (ownerSlot.IsLocked)
        {
            upgradeButton.ShowUnlockText();
        }
        else
        {
            upgradeButton.ShowUpgradeText();
        }
        // Runs after nextUpgradeCost is set, so the button is checked against the new cost.
        UpdateUpgradeButton();
        // The cast needs a PlayerCreatureSlot; any other slot type throws here.
        evolveButton.gameObject.SetActiveWithCheck(((PlayerCreatureSlot)ownerSlot).CanEvolve);
    }

    private void UpdateUpgradeButton()
    {
        upgradeButton.IsEnabled = PlayerSystem.Instance.DisplayedGold >= nextUpgradeCost;
    }

    private void UpgradeButtonClickHandler(tk2dUIItem uiItem)
    {
        UpgradeSystem.UpgradeCreature(ownerSlot, upgradeButton.upgradeLevels);
    }

    private void ShowEvolutionChoices()
    {
        // The button shows only when CanEvolve, which needs a next tier; that tier needs at least
        // as many choices as there are choice items.
        CreatureSlotBaseSetting.EvolutionTier tier = ((PlayerCreatureSlot)ownerSlot).NextEvolutionTier;
        for (int i = 0; i < evolutionChoices.Length; i++)
        {
            evolutionChoices[i].evolutionData = tier.choices[i];
            evolutionChoices[i].gameObject.SetActive(true);
        }
    }

    private void EvolutionChoiceClickHandler(int choiceIndex)
    {
        ((PlayerCreatureSlot)ownerSlot).SelectEvolution(choiceIndex);
        foreach (EvolutionPopUpItem choice in evolutionChoices)
        {
            choice.gameObject.SetActive(false);
        }
        // Shown again only if the slot already meets the level of the tier after the one just
        // chosen.
        evolveButton.gameObject.SetActiveWithCheck(((PlayerCreatureSlot)ownerSlot).CanEvolve);
    }
}
