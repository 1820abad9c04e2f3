using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The custom creatures: the base stats of the player's, the parts creatures are built from, the parts a newly
/// unlocked creature has, and the sets of the collection; kept in the CustomCreatureSettings asset under Resources.
/// </summary>
public class CustomCreatureSettings : ScriptableObject
{
    private static CustomCreatureSettings instance;

    public CreatureSlotBaseSetting baseSetting;
    public CustomCreaturePartSettings[] parts;
    /// <summary>By part key: body, legs, left claw, right claw.</summary>
    public string[] starterParts;
    public List<CreatureSet> creatureSetList;

    public static CustomCreatureSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<CustomCreatureSettings>("CustomCreatureSettings");
            }
            return instance;
        }
    }
}
