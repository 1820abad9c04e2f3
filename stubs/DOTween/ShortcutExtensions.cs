// Stand-in for DOTween's ShortcutExtensions: the Transform tweens the game starts (each has the transform as its
// target, so DOKill on it finds them) and DOKill by target or id on any component.
using System;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(ValuePlugins.Vectors, () => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
        }

        // The same scale on every axis.
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // snapping: positions are rounded to whole units.
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(ValuePlugins.Vectors, () => target.position, v => target.position = snapping ? Round(v) : v, endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(ValuePlugins.Floats, () => target.position.x, x => target.position = new Vector3(snapping ? Mathf.RoundToInt(x) : x, target.position.y, target.position.z), endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(ValuePlugins.Floats, () => target.position.y, y => target.position = new Vector3(target.position.x, snapping ? Mathf.RoundToInt(y) : y, target.position.z), endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(ValuePlugins.Vectors, () => target.localPosition, v => target.localPosition = snapping ? Round(v) : v, endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(ValuePlugins.Floats, () => target.localPosition.x, x => target.localPosition = new Vector3(snapping ? Mathf.RoundToInt(x) : x, target.localPosition.y, target.localPosition.z), endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(ValuePlugins.Floats, () => target.localPosition.z, z => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, snapping ? Mathf.RoundToInt(z) : z), endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(ValuePlugins.Floats, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, snapping ? Mathf.RoundToInt(y) : y, target.localPosition.z), endValue, duration).SetTarget(target);
        }

        // Tweens the Euler angles of the local rotation; past 360 degrees only with FastBeyond360 or a relative end.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(ValuePlugins.Vectors, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration).SetTarget(target);
        }

        // Tweens the Euler angles of the rotation in the world; with WorldAxisAdd or LocalAxisAdd it turns by endValue
        // about those axes instead.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                return target.DOBlendableRotateBy(endValue, duration, mode);
            }
            return DOTween.To(ValuePlugins.Vectors, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration).SetTarget(target);
        }

        // Turns by byValue over the tween, step by step, so that other rotation tweens on the target add to it.
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            float applied = 0f;
            return DOTween.To(ValuePlugins.Floats, () => 0f, progress =>
            {
                Quaternion step = Quaternion.Euler(byValue * (progress - applied));
                applied = progress;
                target.rotation = mode == RotateMode.WorldAxisAdd ? step * target.rotation : target.rotation * step;
            }, 1f, duration).SetTarget(target);
        }

        // Swings localPosition out by punch and back vibrato times a second, each swing elasticity as far the other
        // way and fading out; it ends where it started.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3 start = target.localPosition;
            float swings = Math.Max(1f, vibrato * duration);
            return DOTween.To(ValuePlugins.Floats, () => 0f, progress =>
            {
                float wave = (float)Math.Sin(progress * swings * Math.PI);
                Vector3 position = start + punch * (wave < 0f ? wave * elasticity : wave) * (1f - progress);
                target.localPosition = snapping ? Round(position) : position;
            }, 1f, duration).SetEase(Ease.Linear).SetTarget(target);
        }

        // Moves along the points, in straight lines or through a Catmull-Rom curve, each part of the path taking an equal
        // share of the time.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return AlongPath(target, path, duration, pathType, position => target.position = position);
        }

        // The same in the parent's space.
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return AlongPath(target, path, duration, pathType, position => target.localPosition = position);
        }

        // With SetLookAt, the target also turns about Z towards the point lookAhead further along (parent's space).
        private static Tweener AlongPath(Transform target, Vector3[] path, float duration, PathType pathType, Action<Vector3> setPosition)
        {
            Tweener tween = null;
            tween = DOTween.To(ValuePlugins.Floats, () => 0f, progress =>
            {
                Vector3 position = PathPoint(path, pathType, progress);
                setPosition(position);
                if (tween.lookAhead >= 0f)
                {
                    Vector3 direction = PathPoint(path, pathType, Math.Min(progress + tween.lookAhead, 1f)) - position;
                    if (direction.x != 0f || direction.y != 0f)
                    {
                        target.localRotation = Quaternion.AngleAxis((float)(Math.Atan2(direction.y, direction.x) * 180.0 / Math.PI), Vector3.forward);
                    }
                }
            }, 1f, duration).SetTarget(target);
            return tween;
        }

        // The point at that fraction of the path, each part of it taking an equal share.
        private static Vector3 PathPoint(Vector3[] path, PathType pathType, float progress)
        {
            float point = progress * (path.Length - 1);
            int i = Math.Min((int)point, path.Length - 2);
            float t = point - i;
            Vector3 from = path[i], to = path[i + 1];
            if (pathType == PathType.Linear)
            {
                return from + (to - from) * t;
            }
            Vector3 before = path[Math.Max(i - 1, 0)], after = path[Math.Min(i + 2, path.Length - 1)];
            return 0.5f * (2f * from + (to - before) * t + (2f * before - 5f * from + 4f * to - after) * (t * t)
                + (3f * from - before - 3f * to + after) * (t * t * t));
        }

        private static Vector3 Round(Vector3 v)
        {
            return new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
        }

        // Shakes localPosition through vibrato points a second, each turned up to randomness degrees from straight
        // back, strength far at first and fading out; it ends where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, false, true);
        }

        // The same with a strength for each axis; snapping rounds each point to whole units, and without fadeOut the
        // shake keeps its full strength to the end.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = target.localPosition;
            int steps = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[steps + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < steps; i++)
            {
                float radians = angle * Mathf.PI / 180f;
                Vector3 direction = new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f);
                float fade = fadeOut ? (float)(steps - i) / steps : 1f;
                offsets[i] = new Vector3(direction.x * strength.x, direction.y * strength.y, 0f) * fade;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
            }
            return DOTween.To(ValuePlugins.Floats, () => 0f, progress =>
            {
                float point = progress * steps;
                int i = Math.Min((int)point, steps - 1);
                Vector3 position = start + offsets[i] + (offsets[i + 1] - offsets[i]) * (point - i);
                target.localPosition = snapping ? Round(position) : position;
            }, 1f, duration).SetEase(Ease.Linear).SetTarget(target);
        }

        // Shakes localEulerAngles as DOShakePosition shakes localPosition: each point turned by up to strength degrees
        // about each axis, fading out; it ends at the rotation it started from.
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 start = target.localEulerAngles;
            int steps = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[steps + 1];
            for (int i = 1; i < steps; i++)
            {
                float fade = fadeOut ? (float)(steps - i) / steps : 1f;
                float sign = i % 2 == 0 ? 1f : -1f;
                float swing = sign * UnityEngine.Random.Range(1f - randomness / 180f, 1f) * fade;
                offsets[i] = strength * swing;
            }
            return DOTween.To(ValuePlugins.Floats, () => 0f, progress =>
            {
                float point = progress * steps;
                int i = Math.Min((int)point, steps - 1);
                target.localEulerAngles = start + offsets[i] + (offsets[i + 1] - offsets[i]) * (point - i);
            }, 1f, duration).SetEase(Ease.Linear).SetTarget(target);
        }

        // Swings localScale out by punch and back, as DOPunchPosition does localPosition.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = target.localScale;
            float swings = Math.Max(1f, vibrato * duration);
            return DOTween.To(ValuePlugins.Floats, () => 0f, progress =>
            {
                float wave = (float)Math.Sin(progress * swings * Math.PI);
                target.localScale = start + punch * (wave < 0f ? wave * elasticity : wave) * (1f - progress);
            }, 1f, duration).SetEase(Ease.Linear).SetTarget(target);
        }

        // Completes the tweens whose target or id is this component; returns how many.
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        // Kills the tweens whose target or id is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
