// Stand-in for Unity's Animator: Play records the state; the animation draws nothing, but its events call their
// methods on the object's behaviours at their times, as the clips would.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public AnimationEvent[] events;

        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
            foreach (AnimationEvent animationEvent in events)
            {
                if (animationEvent.stateName != stateName)
                {
                    continue;
                }
                foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                {
                    if (Messages.Find(behaviour.GetType(), animationEvent.functionName) != null)
                    {
                        behaviour.Invoke(animationEvent.functionName, animationEvent.time);
                    }
                }
            }
        }
    }
}
