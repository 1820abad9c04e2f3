using UnityEngine;

/// <summary>
/// A text with an icon beside it, such as a price with its currency.
/// </summary>
public class IconText : MonoBehaviour
{
    public tk2dBaseSprite icon;
    public tk2dTextMesh text;

    public void SetText(string value, bool forceCommit = false, bool isParseEmoji = false)
    {
        text.SetText(value, isParseEmoji);
    }
}
