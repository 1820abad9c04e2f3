// Stand-in for 2D Toolkit's tk2dBaseSprite: keeps which sprite it shows and its scale; the art is not here.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private string spriteName = "";

    public Vector3 scale = Vector3.one;

    /// <summary>The name of the sprite shown.</summary>
    public string SpriteName
    {
        get { return spriteName; }
    }
}
