// Stand-in for Unity's KeyCode: the keys the game asks Input about.
namespace UnityEngine
{
    public enum KeyCode
    {
        Space
    }
}
