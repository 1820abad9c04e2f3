using System;

/// <summary>
/// A creature slot's fixed settings: which creature, its family, its base stats and cost, its skins, and the tiers of
/// evolutions it can choose from.
/// </summary>
[Serializable]
public class CreatureSlotBaseSetting
{
    /// <summary>The evolutions, tier after tier.</summary>
    [Serializable]
    public class EvolutionSetting
    {
        public EvolutionTier[] tiers = new EvolutionTier[0];
    }

    /// <summary>A tier of evolutions: the level it needs and the evolutions one of which is chosen.</summary>
    [Serializable]
    public class EvolutionTier
    {
        public int levelRequirement;
        public EvolutionData[] choices;
    }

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
    public EvolutionSetting evolutions = new EvolutionSetting();
}
