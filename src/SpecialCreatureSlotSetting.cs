using System;

/// <summary>
/// A special creature's fixed settings beside the base ones: how often it spawns, whether it is premium, and the text
/// keys of its description and extra information.
/// </summary>
[Serializable]
public class SpecialCreatureSlotSetting : CreatureSlotBaseSetting
{
    public float spawnInterval;
    public bool isPremium;
    public string descriptionKey;
    public string extraInfoKey;
}
