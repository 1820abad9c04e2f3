using System;
using Evmevan;

/// <summary>
/// A set of artifacts as the settings describe it: its family, which orders the sets, its artifacts and the bonus
/// that owning all of them gives.
/// </summary>
[Serializable]
public class ArtifactSetData
{
    public enum ArtifactFamily
    {
        FamilyA,
        FamilyB,
        FamilyC,
        FamilyAO
    }

    public string name;
    public ArtifactFamily family;
    public ArtifactData[] artifacts;
    public Stat setStatBonus;

    public string Name
    {
        get { return Language.Get(name); }
    }
}
