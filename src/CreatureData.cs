using UnityEngine;

/// <summary>
/// A creature as the game data describes it: its name, its upgrade thumbnail and the prefab that spawns.
/// </summary>
public class CreatureData : ScriptableObject
{
    public tk2dSpriteData upgradeThumbnail;
    public GameObject creature;
}
