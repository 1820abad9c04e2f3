/// <summary>
/// A slot of the player's own creatures: the crab that swims out where the world is touched.
/// </summary>
public class PlayerCreatureSlot : CreatureSlot
{
    public PlayerCreatureSlot(CreatureSlotBaseSetting setting)
    {
        BaseSetting = setting;
        CreatureType = UpgradeSystem.CreatureUpgradeType.Main;
    }

    /// <summary>The levels bought count as the player's crab upgrades.</summary>
    public override void Upgrade(int levels)
    {
        base.Upgrade(levels);
        PlayerCreatureSystem.Instance.PlayerCrabUpgraded(levels);
    }
}
