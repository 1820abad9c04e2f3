// Stand-in for DOTween's TweenExtensions: what the game does to a tween it holds. A null tween is ignored, as
// DOTween's safe mode does.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // With complete, it first jumps to the end and sends OnComplete. Nested tweens die with their sequence only.
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.KillTween(complete);
        }

        // Jumps to the end, sends OnComplete and kills the tween; withCallbacks also runs a sequence's callbacks and
        // its nested tweens' callbacks on the way. No effect with infinite loops.
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            t?.CompleteTween(withCallbacks);
        }

        // Tweens play as soon as they are made and nothing here pauses them, so there is nothing to resume.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && !t.complete;
        }

        // Seconds, without the delay; infinite loops give infinity.
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null)
            {
                return 0f;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletionWait(t);
        }
    }
}
