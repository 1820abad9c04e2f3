/// <summary>
/// Opens the player's co-op event chests, the legendary chests, as the co-op chests open: each gives three
/// legendary parts.
/// </summary>
public class CoopEventChestPopUp : CoopChestPopUp
{
    protected override int UnopenedChests
    {
        get { return MonoSingleton<CoopManager>.Instance.UnopenedEventChests; }
    }

    protected override void TakeChest()
    {
        MonoSingleton<CoopManager>.Instance.AddEventChest(-1);
    }

    protected override CustomCreaturePartSettings GetRandomPart()
    {
        return MonoSingleton<CustomCreatureManager>.Instance.GetRandomCustomCreaturePartSettings(0, 0, 1);
    }
}
