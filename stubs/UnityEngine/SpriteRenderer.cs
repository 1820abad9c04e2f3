// Stand-in for Unity's SpriteRenderer: keeps its colour; nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
