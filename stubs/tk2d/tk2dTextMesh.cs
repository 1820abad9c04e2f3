// Stand-in for 2D Toolkit's tk2dTextMesh: keeps the text it would draw, its anchor, colour, scale and the width it wraps at,
// and measures a string in a stand-in font.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    // The stand-in font has no glyphs: every line is this high and every character half as wide.
    private const float LineHeight = 40f;

    [SerializeField]
    private string textValue = "";

    public TextAnchor anchor = TextAnchor.LowerLeft;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int wordWrapWidth;

    public string text
    {
        get { return textValue; }
        set { textValue = value; }
    }

    /// <summary>The width and height the string would take, one line per '\n'.</summary>
    public Vector2 GetMeshDimensionsForString(string str)
    {
        string[] lines = str.Split('\n');
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Mathf.Max(longest, line.Length);
        }
        return new Vector2(longest * LineHeight / 2f, lines.Length * LineHeight);
    }
}
