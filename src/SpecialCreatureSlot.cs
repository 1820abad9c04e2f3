/// <summary>
/// A special creature's slot, such as the Evmevan crab's: locked until the player gets the creature.
/// </summary>
public class SpecialCreatureSlot : CreatureSlot
{
    public SpecialCreatureSlot(CreatureSlotBaseSetting setting)
    {
        BaseSetting = setting;
        CreatureType = UpgradeSystem.CreatureUpgradeType.Creature;
    }
}
