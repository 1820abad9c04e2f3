/// <summary>
/// The player's holding of one custom creature part: how many they have (its level) and whether it came since the
/// collection was last seen.
/// </summary>
public class CustomCreaturePartData
{
    private readonly CustomCreaturePartSettings partSettings;
    private readonly int level;
    private readonly bool isNew;

    public CustomCreaturePartData(CustomCreaturePartSettings partSettings, int level, bool isNew)
    {
        this.partSettings = partSettings;
        this.level = level;
        this.isNew = isNew;
    }

    public CustomCreaturePartSettings PartSettings
    {
        get { return partSettings; }
    }

    public int Level
    {
        get { return level; }
    }

    public bool IsUnlocked
    {
        get { return level > 0; }
    }

    public bool IsNew
    {
        get { return isNew; }
    }
}
