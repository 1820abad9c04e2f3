using System;

/// <summary>
/// A part a custom creature is built from (a body, legs or a claw): its key, its sprite on the creature and its icon,
/// its rarity and the slot it fills, the family a body belongs to and the clip a claw plays.
/// </summary>
[Serializable]
public class CustomCreaturePartSettings
{
    public enum Rarity
    {
        Common,
        Rare,
        Legendary
    }

    public enum Slot
    {
        Body,
        Legs,
        Claw
    }

    public string shortKey;
    public tk2dSpriteData sprite;
    public Creature.Family family;
    public tk2dSpriteAnimationClip animationClip;
    public tk2dSpriteData uiIconSprite;
    public Rarity rarity;
    public Slot slot;
}
