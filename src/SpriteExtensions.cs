using UnityEngine;

/// <summary>
/// Helpers on tk2d sprites.
/// </summary>
public static class SpriteExtensions
{
    /// <summary>Keeps the sprite's colour and changes only its alpha.</summary>
    public static void SetAlpha(this tk2dBaseSprite sprite, float alpha)
    {
        Color color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }

    public static void SetSprite(this tk2dBaseSprite sprite, tk2dSpriteData spriteData)
    {
        sprite.SetSprite(spriteData.Collection, spriteData.SpriteName);
    }
}
