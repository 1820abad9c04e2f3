using UnityEngine;

/// <summary>
/// Helpers on colours.
/// </summary>
public static class ColorExtensions
{
    /// <summary>The inline code that turns the text after it this colour in a tk2d text mesh: ^C and RRGGBBAA in hex.</summary>
    public static string ToTk2dTextColorCode(this Color color)
    {
        return "^C" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b) + ToHex(color.a);
    }

    private static string ToHex(float channel)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
    }
}
