// Stand-in for 2D Toolkit's tk2dTextMesh: keeps the text it would draw, its colour and the width it wraps at.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    private string textValue = "";

    public Color color = Color.white;
    public int wordWrapWidth;

    public string text
    {
        get { return textValue; }
        set { textValue = value; }
    }
}
