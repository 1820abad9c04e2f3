// Stand-in for Unity's Keyframe: one key of an AnimationCurve, with the slopes into and out of it.
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }
}
