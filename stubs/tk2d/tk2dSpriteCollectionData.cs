// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a sprite collection, named only; the art is not here.
public class tk2dSpriteCollectionData : UnityEngine.MonoBehaviour
{
}
