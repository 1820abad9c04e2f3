// Stand-in for Unity's Renderer: keeps the sorting layer it would draw in; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }
}
