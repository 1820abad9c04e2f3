// Stand-in for DOTween's TweenSettingsExtensions: the chained settings of a tween (ease, loops, delay, id, target,
// relative and speed-based values, callbacks, From, SetLookAt) and the building of sequences.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // The overshoot is how far InBack pulls back (1.70158 by default).
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        // The end value is an offset from the value the tween starts from.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        // The duration given is a speed, in units per second; not in sequences, as in DOTween.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.isSpeedBased = isSpeedBased;
            return t;
        }

        // Tweens are not pooled here, so there is nothing to recycle.
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween
        {
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Plays from the given end value to the current one; the target jumps to the given value at once.
        public static T From<T>(this T t) where T : Tweener
        {
            t.SetFrom();
            return t;
        }

        // For DOPath and DOLocalPath: turns the object, about z only, toward the path point lookAhead further on (a
        // fraction of the path). Its forwardDirection (in x and y) then points along the path; when that has no x or
        // y, its up does. Other tweens ignore it.
        public static Tweener SetLookAt(this Tweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            if (t is TweenerCore<Vector3, Vector3, NoOptions> core && core.plugin is PathPlugin path)
            {
                path.SetLookAt(lookAhead, forwardDirection ?? Vector3.forward, up ?? Vector3.up);
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.NestAtEnd(t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            s.NestFirst(t);
            return s;
        }

        // Starts at the same time as the last tween added (or the last interval appended).
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.NestWithLast(t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.NestAt(atPosition, t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(s.duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.AddCallback(atPosition, callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }
    }
}
