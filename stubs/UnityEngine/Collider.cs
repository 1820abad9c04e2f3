// Stand-in for Unity's 3D Collider: whether it is on; nothing collides.
namespace UnityEngine
{
    public class Collider : Behaviour
    {
    }
}
