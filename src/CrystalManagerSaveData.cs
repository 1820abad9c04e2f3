using System.Collections.Generic;

/// <summary>
/// CrystalManager's part of the saved game: each gem's state by gem index.
/// </summary>
public class CrystalManagerSaveData
{
    public Dictionary<int, CrystalSaveData> Crystals;
}
