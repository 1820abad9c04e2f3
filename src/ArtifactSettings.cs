using UnityEngine;

/// <summary>
/// Every artifact set of the game, kept in the ArtifactSettings asset under Resources.
/// </summary>
public class ArtifactSettings : ScriptableObject
{
    public ArtifactSetData[] allArtifactSets;
}
