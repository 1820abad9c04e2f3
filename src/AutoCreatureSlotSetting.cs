using System;

/// <summary>
/// A queen's fixed settings beside the base ones: how often she spawns, the skills she learns and when she evolves.
/// </summary>
[Serializable]
public class AutoCreatureSlotSetting : CreatureSlotBaseSetting
{
    public float spawnInterval;
    public AutoCreatureSkillData[] skills;
    public int evolveLevel;
}
