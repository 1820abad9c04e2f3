// Stand-in for DOTween's DOTween: makes sequences and getter/setter tweens, kills and finds tweens by id or target,
// and plays every tween that is not nested, each frame of the engine loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // The tweens DOTween plays itself, oldest first; nested ones are played by their sequence.
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.Updating += Update;
            EngineLoop.Clearing += Clear;
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            tweens.Add(sequence);
            return sequence;
        }

        public static TweenerCore<float, float, NoOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(ValuePlugins.Floats, getter, setter, endValue, duration);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return To(ValuePlugins.Ints, getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return To(ValuePlugins.Vectors, getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, NoOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return To(ValuePlugins.Colors, getter, setter, endValue, duration);
        }

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
            where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> tweener = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            tweens.Add(tweener);
            return tweener;
        }

        // Kills the tweens whose id or target is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && tween.Matches(targetOrId))
                {
                    tween.KillTween(complete);
                    count++;
                }
            }
            return count;
        }

        // Completes the tweens whose id or target is the given object; returns how many.
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && tween.Matches(targetOrId))
                {
                    tween.CompleteTween(withCallbacks);
                    count++;
                }
            }
            return count;
        }

        public static bool IsTweening(object targetOrId)
        {
            return tweens.Exists(tween => tween.active && tween.Matches(targetOrId));
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        private static void Update()
        {
            // Tweens made during this frame's callbacks start next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.Update(Time.deltaTime);
                }
            }
        }

        private static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.Deactivate();
            }
            tweens.Clear();
        }
    }
}
