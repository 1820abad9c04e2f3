using System;

/// <summary>
/// A part a custom creature is built from (a body, legs or a claw): its key, its sprite and its rarity.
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

    public string shortKey;
    public tk2dSpriteData sprite;
    public Rarity rarity;
}
