/// <summary>
/// One gem's saved state: how many are held and whether the player has yet to see the newest.
/// </summary>
public class CrystalSaveData
{
    public int Count;
    public bool New;
}
