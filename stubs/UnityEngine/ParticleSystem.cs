// Stand-in for Unity's ParticleSystem: draws nothing; it plays when enabled and is alive for its duration.
namespace UnityEngine
{
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;

        private float startTime = float.NegativeInfinity;

        private void OnEnable()
        {
            startTime = Time.time;
        }

        public bool IsAlive(bool withChildren)
        {
            return Time.time < startTime + duration;
        }
    }
}
