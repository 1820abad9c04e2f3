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
}
