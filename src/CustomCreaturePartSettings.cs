using System;

/// <summary>
/// A part a custom creature is built from (a body, legs or a claw): its key, its sprite on the creature and its icon,
/// its rarity and the slot it fills.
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
    public tk2dSpriteData uiIconSprite;
    public Rarity rarity;
    public Slot slot;
}
