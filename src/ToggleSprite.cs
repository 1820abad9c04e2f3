using UnityEngine;

/// <summary>
/// A sprite with two looks: the enabled sprite while it is enabled, else the disabled one.
/// </summary>
public class ToggleSprite : MonoBehaviour
{
    public tk2dBaseSprite sprite;
    public string enabledSpriteName;
    public string disabledSpriteName;

    private bool isEnabled;

    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;
            sprite.SetSprite(sprite.Collection, isEnabled ? enabledSpriteName : disabledSpriteName);
        }
    }
}
