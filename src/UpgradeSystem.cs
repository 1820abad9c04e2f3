/// <summary>
/// The creature upgrades, by kind of creature slot, bought with gold.
/// </summary>
public static class UpgradeSystem
{
    public enum CreatureUpgradeType
    {
        Main,
        Creature,
        AutoCreature,
        CustomCreature
    }

    /// <summary>Buys that many levels for the slot, each at its level's cost; a locked slot is unlocked by its first
    /// level. Without the gold, real and displayed, nothing is bought.</summary>
    public static void UpgradeCreature(CreatureSlot slot, int levels)
    {
        BigNumber cost = BigNumber.ZERO;
        for (int i = 0; i < levels; i++)
        {
            cost += FormulaCalculations.CalculateCreatureUpgradeCost(slot, slot.Level + i);
        }
        if (cost > PlayerSystem.Instance.Gold || cost > PlayerSystem.Instance.DisplayedGold)
        {
            return;
        }
        PlayerSystem.Instance.AddGold(-cost);
        PlayerSystem.Instance.AddDisplayedGold(-cost);
        slot.Upgrade(levels);
        slot.Unlock();
    }
}
