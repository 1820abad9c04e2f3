// Stand-in for Unity's Collider2D: the 2D physics shape of an object, which the game turns on and off.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
