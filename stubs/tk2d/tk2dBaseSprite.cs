// Stand-in for 2D Toolkit's tk2dBaseSprite: keeps which sprite of which collection it shows; the art is not here.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private string spriteName = "";

    public tk2dSpriteCollectionData Collection;

    /// <summary>The name of the sprite shown.</summary>
    public string SpriteName
    {
        get { return spriteName; }
    }

    public void SetSprite(tk2dSpriteCollectionData collection, string name)
    {
        Collection = collection;
        spriteName = name;
    }
}
