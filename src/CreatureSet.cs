using System;

/// <summary>
/// A set of the custom creature collection: its key (the name's key in the CustomCreatures sheet) and the four parts
/// it is made of, by part key: body, legs, left claw, right claw; creatureData is the creature they build.
/// </summary>
[Serializable]
public class CreatureSet
{
    public string shortKey;
    public string[] parts;
    [NonSerialized]
    public CustomCreatureData creatureData;
}
