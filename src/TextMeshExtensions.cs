using Evmevan;

/// <summary>
/// Helpers on tk2d text meshes.
/// </summary>
public static class TextMeshExtensions
{
    /// <summary>Sets the text. forceCommit asks for the mesh to be rebuilt at once; the text shows at once here
    /// either way.</summary>
    public static void SetText(this tk2dTextMesh textMesh, string text, bool forceCommit = false)
    {
        textMesh.text = text;
    }

    public static void SetLanguageText(this tk2dTextMesh textMesh, string key, string sheetName)
    {
        textMesh.text = Language.Get(key, sheetName);
    }

    /// <summary>Sets the text of that key in that sheet, with the values in its places.</summary>
    public static void SetLanguageFormatText(this tk2dTextMesh textMesh, string key, string sheetName, params object[] values)
    {
        textMesh.text = string.Format(Language.Get(key, sheetName), values);
    }
}
