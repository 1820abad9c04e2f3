using System.Collections.Generic;

/// <summary>
/// The artifacts' part of the saved game before game data version 52: relics spent were a plain number, which
/// could overflow to below zero.
/// </summary>
public class ArtifactManagerSaveData_v3_2_2
{
    public class ArtifactSaveData
    {
        public int Lvl;
        public long Relics;
    }

    public Dictionary<int, ArtifactSaveData> Artifacts;
    public List<int> OrderedId;
    public List<int> BuyCost;
}
