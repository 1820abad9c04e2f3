/*
 * Extension methods that build DOTween tweeners for values DOTween has no shortcut for: tk2d
 * sprite and text scale, color and alpha, a SpriteRenderer's alpha, and a clipped sprite's top
 * clip edge. Each reads and writes its value through a getter and setter lambda.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Tweens of sprite and text values.
/// </summary>
public static class DOTweenUtils
{
    public static Tweener DOToScale(this tk2dBaseSprite sprite, Vector3 endValue, float duration)
    {
        // SetTarget ties the tween to the sprite, so it can be found or killed by that object.
        return DOTween.To(() => sprite.scale, x => sprite.scale = x, endValue, duration).SetTarget(sprite);
    }

    public static Tweener DOToScale(this tk2dTextMesh textMesh, Vector3 endValue, float duration)
    {
        return DOTween.To(() => textMesh.scale, x => textMesh.scale = x, endValue, duration).SetTarget(textMesh);
    }

    public static Tweener DOToColor(this tk2dBaseSprite sprite, Color endValue, float duration)
    {
        return DOTween.To(() => sprite.color, x => sprite.color = x, endValue, duration).SetTarget(sprite);
    }

    public static Tweener DOToAlpha(this tk2dBaseSprite sprite, float endValue, float duration)
    {
        // Only the alpha is tweened, read from color.a and written through SetAlpha.
        return DOTween.To(() => sprite.color.a, sprite.SetAlpha, endValue, duration).SetTarget(sprite);
    }

    public static Tweener DOToAlpha(this tk2dTextMesh textMesh, float endValue, float duration)
    {
        return DOTween.To(() => textMesh.color.a, textMesh.SetAlpha, endValue, duration).SetTarget(textMesh);
    }

    public static Tweener DOToAlpha(this SpriteRenderer spriteRenderer, float endValue, float duration)
    {
        return DOTween.To(() => spriteRenderer.color.a, spriteRenderer.SetAlpha, endValue, duration).SetTarget(spriteRenderer);
    }

    /// <summary>Tweens how much of the sprite's height shows, from the bottom.</summary>
    public static Tweener DOClipHeight(this tk2dClippedSprite sprite, float endValue, float duration)
    {
        // Only y moves; x is reread on each step and written back as it was. Tweening y from 1 to
        // 0.5 leaves the lower half shown.
        return DOTween.To(() => sprite.clipTopRight.y, y => sprite.clipTopRight = new Vector2(sprite.clipTopRight.x, y), endValue, duration).SetTarget(sprite);
    }
}
