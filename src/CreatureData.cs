using UnityEngine;

/// <summary>
/// A creature as the game data describes it: its name, its upgrade thumbnail and the prefab that spawns.
/// </summary>
public class CreatureData : ScriptableObject
{
    /// <summary>The key that the evolution collection and the game's data know the creature by.</summary>
    public string shortKey;
    public tk2dSpriteData upgradeThumbnail;
    public GameObject creature;
}
