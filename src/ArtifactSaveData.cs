/// <summary>
/// An artifact's part of the saved game: its level and the relics spent on upgrading it.
/// </summary>
public class ArtifactSaveData
{
    public int Lvl;
    public BigNumber Relics;
}
