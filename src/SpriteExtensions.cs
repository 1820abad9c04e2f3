using UnityEngine;

/// <summary>
/// Helpers on sprites and texts.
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

    public static void SetAlpha(this tk2dTextMesh textMesh, float alpha)
    {
        Color color = textMesh.color;
        color.a = alpha;
        textMesh.color = color;
    }

    public static void SetAlpha(this SpriteRenderer spriteRenderer, float alpha)
    {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    public static void SetSprite(this tk2dBaseSprite sprite, tk2dSpriteData spriteData)
    {
        sprite.SetSprite(spriteData.Collection, spriteData.SpriteName);
    }

    /// <summary>Keeps the sliced sprite's width and sets its height.</summary>
    public static void SetDimensionY(this tk2dSlicedSprite sprite, float y)
    {
        sprite.dimensions = new Vector2(sprite.dimensions.x, y);
    }
}
