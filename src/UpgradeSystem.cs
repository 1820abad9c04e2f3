/// <summary>
/// The creature upgrades, by kind of creature slot.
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
}
