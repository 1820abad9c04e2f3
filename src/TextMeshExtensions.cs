using System;
using Evmevan;
using UnityEngine;

/// <summary>
/// Helpers on tk2d text meshes.
/// </summary>
public static class TextMeshExtensions
{
    /// <summary>Sets the text. isParseEmoji asks for emoji codes in it to be drawn as emoji; the text shows as it is
    /// here either way.</summary>
    public static void SetText(this tk2dTextMesh textMesh, string text, bool isParseEmoji = false)
    {
        textMesh.text = text;
    }

    public static void SetLanguageText(this tk2dTextMesh textMesh, string key, string sheetName)
    {
        textMesh.text = Language.Get(key, sheetName);
    }

    /// <summary>The same with the key in the Game sheet.</summary>
    public static void SetLanguageText(this tk2dTextMesh textMesh, string key)
    {
        textMesh.SetLanguageText(key, "Game");
    }

    /// <summary>Sets the text of that key in that sheet, with the values in its places; a colour among them becomes the
    /// inline code that colours the text after it.</summary>
    public static void SetLanguageFormatText(this tk2dTextMesh textMesh, string key, string sheetName, params object[] values)
    {
        textMesh.text = string.Format(Language.Get(key, sheetName), Array.ConvertAll(values, value => value is Color color ? color.ToTk2dTextColorCode() : value));
    }

    /// <summary>The same with the key in the Game sheet.</summary>
    public static void SetLanguageFormatText(this tk2dTextMesh textMesh, string key, params object[] values)
    {
        textMesh.SetLanguageFormatText(key, "Game", values);
    }
}
