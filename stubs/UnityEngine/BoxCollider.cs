// Stand-in for Unity's BoxCollider: the touch area of a UI item; while it is off, the item can't be tapped.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
    }
}
