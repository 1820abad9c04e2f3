// Stand-in for Unity's AnimationEvent: a method that a state's animation calls by name, at a time after it starts.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public string stateName;
        public float time;
        public string functionName;
    }
}
