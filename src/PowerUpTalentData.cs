using System;

/// <summary>
/// A talent that changes a power-up, as the settings describe it: the icon its skill button then shows.
/// </summary>
[Serializable]
public class PowerUpTalentData
{
    public tk2dSpriteData iconSprite;
}
