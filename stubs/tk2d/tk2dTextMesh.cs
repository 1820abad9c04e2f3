// Stand-in for 2D Toolkit's tk2dTextMesh: keeps the text it would draw.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    private string textValue = "";

    public string text
    {
        get { return textValue; }
        set { textValue = value; }
    }
}
