/// <summary>
/// A queen's part of the saved game: her level, the skills she has learned, whether she evolved and is a veteran.
/// </summary>
public class AutoCreatureSlotSaveData : CreatureSlotSaveData
{
    public int Skills;
    public bool Evolved;
    public bool Veteran;
}
