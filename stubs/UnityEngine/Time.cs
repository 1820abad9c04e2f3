// Stand-in for Unity's Time: game time, advanced by the frame loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; internal set; }
    }
}
