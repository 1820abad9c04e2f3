using System.Collections.Generic;

/// <summary>
/// A player creature's part of the saved game: its level and the evolution chosen in each tier reached.
/// </summary>
public class PlayerCreatureSlotSaveData : CreatureSlotSaveData
{
    public List<int> Evolutions = new List<int>();
}
