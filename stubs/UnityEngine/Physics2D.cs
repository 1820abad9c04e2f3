// Stand-in for Unity's Physics2D: overlap tests against the positions of the active 2D colliders' objects.
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>The colliders on the mask's layers, with z from minDepth to maxDepth, whose object lies within radius of point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask, float minDepth, float maxDepth)
        {
            return EngineLoop.AllObjects().OfType<Collider2D>().Where(collider =>
            {
                Vector3 position = collider.transform.position;
                return collider.isActiveAndEnabled && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && position.z >= minDepth && position.z <= maxDepth && Vector3.Distance(position, point) <= radius;
            }).ToArray();
        }
    }
}
