using System;

/// <summary>
/// An evolution of the collection: the evolved creature, found by its short key, and the bonuses it tells of.
/// </summary>
[Serializable]
public class EvolutionData
{
    public CreatureData creatureData;
    public Stat[] statBonus;

    public string CreatureName
    {
        get { return creatureData.name; }
    }
}
