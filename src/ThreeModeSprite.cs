using UnityEngine;

/// <summary>
/// A sprite with three looks: enabled, disabled, and the alternate enabled look (a button asking to be confirmed).
/// </summary>
public class ThreeModeSprite : MonoBehaviour
{
    public enum Mode
    {
        Enabled,
        Disabled,
        AlternateEnabled
    }

    public tk2dBaseSprite sprite;
    public string enabledSpriteName;
    public string disabledSpriteName;
    public string alternateEnabledSpriteName;

    private Mode spriteMode;

    public Mode SpriteMode
    {
        get { return spriteMode; }
        set
        {
            spriteMode = value;
            sprite.SetSprite(sprite.Collection, value == Mode.Enabled ? enabledSpriteName : value == Mode.Disabled ? disabledSpriteName : alternateEnabledSpriteName);
        }
    }
}
