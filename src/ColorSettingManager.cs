/*
 * Holds text colours, each white until set on the component, and maps a creature family to one of
 * three family colours.
 */
using UnityEngine;

/// <summary>
/// The colours of the game's texts, as the scene sets them.
/// </summary>
public class ColorSettingManager : MonoSingleton<ColorSettingManager>
{
    public Color uiTextCrabFamily1Color = Color.white;
    public Color uiTextCrabFamily2Color = Color.white;
    public Color uiTextCrabFamily3Color = Color.white;
    public Color uiStatHighlightColor = Color.white;
    public Color uiStatHighlightColor2 = Color.white;
    public Color uiOfferHighlightColor = Color.white;
    public Color uiNameColor = Color.white;
    public Color uiQueenDPSToDmgColor = Color.white;

    /// <summary>
    /// Krill gets the first family colour, Crab the second and Lobster the third.
    /// </summary>
    public Color GetUiTextCrabFamilyColor(Creature.Family family)
    {
        switch (family)
        {
            case Creature.Family.Krill:
                return uiTextCrabFamily1Color;
            case Creature.Family.Crab:
                return uiTextCrabFamily2Color;
            case Creature.Family.Lobster:
                return uiTextCrabFamily3Color;
            // Any other family value gets plain white rather than a family colour.
            default:
                return Color.white;
        }
    }
}
