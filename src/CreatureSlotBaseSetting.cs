using System;

/// <summary>
/// A creature slot's fixed settings: which creature, its family, its base stats and its skins.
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
    public CreatureSkinData[] skinDataList;
}
