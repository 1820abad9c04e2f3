// Stand-in for Unity's ParticleSystem: draws nothing; it plays when enabled or told to, and is alive for its duration
// or until it is stopped.
namespace UnityEngine
{
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;

        private float startTime = float.NegativeInfinity;

        private void OnEnable()
        {
            Play();
        }

        public void Play()
        {
            startTime = Time.time;
        }

        public void Stop()
        {
            startTime = float.NegativeInfinity;
        }

        public bool IsAlive(bool withChildren)
        {
            return Time.time < startTime + duration;
        }
    }
}
