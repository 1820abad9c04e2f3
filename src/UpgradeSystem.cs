/// <summary>
/// The creature upgrades, by kind of creature slot.
/// </summary>
public class UpgradeSystem : MonoSingleton<UpgradeSystem>
{
    public enum CreatureUpgradeType
    {
        Main,
        Creature,
        AutoCreature,
        CustomCreature
    }
}
