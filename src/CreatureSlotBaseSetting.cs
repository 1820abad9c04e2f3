using System;

/// <summary>
/// A creature slot's fixed settings: which creature, its family, its base stats and cost, and its skins.
/// </summary>
[Serializable]
public class CreatureSlotBaseSetting
{
    public int id;
    public Creature.Family family;
    public CreatureData creatureData;
    public double baseDamage;
    public float baseSpeed;
    public int baseCriticalChance;
    public int baseCriticalDamage;
    public int baseDodge;
    /// <summary>The gold the first level costs.</summary>
    public double baseCost;
    public CreatureSkinData[] skinDataList;
}
