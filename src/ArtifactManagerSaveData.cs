using System.Collections.Generic;

/// <summary>
/// The artifacts' part of the saved game: each artifact by id, the ids in purchase order and each purchase's cost.
/// </summary>
public class ArtifactManagerSaveData
{
    public Dictionary<int, ArtifactSaveData> Artifacts;
    public List<int> OrderedId;
    public List<int> BuyCost;

    /// <summary>From the form saved before game data version 52, where relic amounts were plain numbers.</summary>
    public void ParseFrom(ArtifactManagerSaveData_v3_2_2 oldData)
    {
        Artifacts = new Dictionary<int, ArtifactSaveData>();
        foreach (KeyValuePair<int, ArtifactManagerSaveData_v3_2_2.ArtifactSaveData> artifact in oldData.Artifacts)
        {
            Artifacts.Add(artifact.Key, new ArtifactSaveData { Lvl = artifact.Value.Lvl, Relics = artifact.Value.Relics });
        }
        OrderedId = oldData.OrderedId ?? new List<int>();
        BuyCost = oldData.BuyCost ?? new List<int>();
    }
}
