// Stand-in for Unity's Camera: keeps its orthographic size; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }
}
