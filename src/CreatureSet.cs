using System;

/// <summary>
/// A set of the custom creature collection: its key and the four parts it is made of, by part key: body, legs, left
/// claw, right claw.
/// </summary>
[Serializable]
public class CreatureSet
{
    public string shortKey;
    public string[] parts;
}
