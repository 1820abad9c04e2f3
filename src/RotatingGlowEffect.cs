using UnityEngine;

/// <summary>
/// Glow sprites that turn slowly behind a revealed rune, in the glow of the rune's colour; their alpha is tweened in
/// and out by the reveal.
/// </summary>
public class RotatingGlowEffect : MonoBehaviour
{
    public tk2dBaseSprite[] glowSprites;
    /// <summary>Degrees a second; each sprite after the first turns the other way.</summary>
    public float rotationSpeed = 30f;

    public void SetGlowSprites(tk2dSpriteData spriteData)
    {
        foreach (tk2dBaseSprite glowSprite in glowSprites)
        {
            glowSprite.SetSprite(spriteData);
        }
    }

    /// <summary>Hidden and unturned, ready for the next reveal.</summary>
    public void ResetEffects()
    {
        SetGlowSpritesAlpha(0f);
        foreach (tk2dBaseSprite glowSprite in glowSprites)
        {
            glowSprite.transform.localRotation = Quaternion.identity;
        }
    }

    public float GetGlowSpritesAlpha()
    {
        return glowSprites.Length > 0 ? glowSprites[0].color.a : 0f;
    }

    public void SetGlowSpritesAlpha(float alpha)
    {
        foreach (tk2dBaseSprite glowSprite in glowSprites)
        {
            glowSprite.SetAlpha(alpha);
        }
    }

    private void Update()
    {
        for (int i = 0; i < glowSprites.Length; i++)
        {
            float angle = (i % 2 == 0 ? rotationSpeed : -rotationSpeed) * Time.deltaTime;
            glowSprites[i].transform.localRotation = glowSprites[i].transform.localRotation * Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }
}
