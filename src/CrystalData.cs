/// <summary>
/// Mutable record of one crystal's index, type, owned count and new flag; Clone returns a new
/// object carrying the same four values.
/// </summary>
public class CrystalData
{
    public int crystalIndex;
    public CrystalManager.CrystalType crystalType;
    public int crystalCount;

    public bool isNewCrystal;

    public CrystalData Clone()
    {
        return new CrystalData
        {
            crystalIndex = this.crystalIndex,
            crystalType = this.crystalType,
            crystalCount = this.crystalCount,
            isNewCrystal = this.isNewCrystal
        };
    }
}
