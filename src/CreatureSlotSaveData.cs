/// <summary>
/// A creature slot's part of the saved game: its level.
/// </summary>
public class CreatureSlotSaveData
{
    public int Lvl;
}
