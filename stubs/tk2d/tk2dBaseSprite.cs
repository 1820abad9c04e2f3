// Stand-in for 2D Toolkit's tk2dBaseSprite: keeps which sprite of which collection it shows, its colour and scale;
// the art is not here.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private string spriteName = "";

    // A collection is an asset, not a child object, so the scene data leaves it empty.
    [HideInInspector]
    public tk2dSpriteCollectionData Collection;

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    /// <summary>The name of the sprite shown.</summary>
    public string SpriteName
    {
        get { return spriteName; }
    }

    /// <summary>A sprite of the collection it shows now.</summary>
    public void SetSprite(string name)
    {
        SetSprite(Collection, name);
    }

    public void SetSprite(tk2dSpriteCollectionData collection, string name)
    {
        Collection = collection;
        spriteName = name;
    }
}
