/// <summary>
/// A custom creature as its parts make it: a body, legs and two claws.
/// </summary>
public class CustomCreatureData
{
    public CustomCreaturePartSettings bodyPartSettings;
    public CustomCreaturePartSettings legsPartSettings;
    public CustomCreaturePartSettings leftClawPartSettings;
    public CustomCreaturePartSettings rightClawPartSettings;
}
