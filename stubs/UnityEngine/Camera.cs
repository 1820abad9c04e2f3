// Stand-in for Unity's Camera: an orthographic camera over a portrait screen; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const float ScreenWidth = 1080f;
        public const float ScreenHeight = 1920f;

        public float orthographicSize = 5f;

        /// <summary>A screen point in pixels (z: distance from the camera) to the world point it shows.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / ScreenHeight;
            Vector3 offset = new Vector3((position.x - ScreenWidth / 2f) * unitsPerPixel, (position.y - ScreenHeight / 2f) * unitsPerPixel, position.z);
            return transform.TransformPoint(offset);
        }
    }
}
