// Stand-in for DOTween's ShortcutExtensions: the Transform tweens the game starts (each has the transform as its
// target, so DOKill on it finds them) and DOKill/DOComplete by target or id on any component.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, ValuePlugins.Vectors, () => target.position, Snap(v => target.position = v, snapping), endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, ValuePlugins.Floats, () => target.position.x, Snap(x => target.position = WithAxis(target.position, 0, x), snapping), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, ValuePlugins.Floats, () => target.position.y, Snap(y => target.position = WithAxis(target.position, 1, y), snapping), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, ValuePlugins.Vectors, () => target.localPosition, Snap(v => target.localPosition = v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, ValuePlugins.Floats, () => target.localPosition.x, Snap(x => target.localPosition = WithAxis(target.localPosition, 0, x), snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, ValuePlugins.Floats, () => target.localPosition.y, Snap(y => target.localPosition = WithAxis(target.localPosition, 1, y), snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, ValuePlugins.Floats, () => target.localPosition.z, Snap(z => target.localPosition = WithAxis(target.localPosition, 2, z), snapping), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, ValuePlugins.Vectors, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // To world Euler angles (Fast, FastBeyond360), or by angles about the world's or the object's axes.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                return Make(target, new AxisRotatePlugin(mode == RotateMode.LocalAxisAdd, false), () => target.rotation, q => target.rotation = q, endValue, duration);
            }
            return Make(target, EulerPlugin(mode), () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
        }

        // As DORotate, in the parent's space.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                return Make(target, new AxisRotatePlugin(mode == RotateMode.LocalAxisAdd, false), () => target.localRotation, q => target.localRotation = q, endValue, duration);
            }
            return Make(target, EulerPlugin(mode), () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        // Turns by the angles, adding to whatever else turns the transform meanwhile; LocalAxisAdd turns about its own
        // axes, the other modes about the world's.
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, new AxisRotatePlugin(mode == RotateMode.LocalAxisAdd, true), () => target.rotation, q => target.rotation = q, byValue, duration);
        }

        // Punches and shakes play linearly unless told otherwise: their swing is their ease.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Make(target, new PunchPlugin(vibrato, elasticity), () => target.localPosition, Snap(v => target.localPosition = v, snapping), punch, duration)
                .SetEase(Ease.Linear);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Make(target, new PunchPlugin(vibrato, elasticity), () => target.localScale, v => target.localScale = v, punch, duration)
                .SetEase(Ease.Linear);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Make(target, new ShakePlugin(vibrato, randomness, fadeOut), () => target.localPosition, Snap(v => target.localPosition = v, snapping), strength, duration)
                .SetEase(Ease.Linear);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Make(target, new ShakePlugin(vibrato, randomness, fadeOut), () => target.localEulerAngles, v => target.localEulerAngles = v, strength, duration)
                .SetEase(Ease.Linear);
        }

        // The gizmo colour draws the path in Unity's editor; there is no editor here.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            PathPlugin plugin = new PathPlugin(path, pathType, resolution, target, false);
            return Make(target, plugin, () => target.position, v => target.position = v, path[path.Length - 1], duration);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            PathPlugin plugin = new PathPlugin(path, pathType, resolution, target, true);
            return Make(target, plugin, () => target.localPosition, v => target.localPosition = v, path[path.Length - 1], duration);
        }

        // Kills the tweens whose target or id is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // Completes the tweens whose target or id is this component; returns how many.
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        private static Tweener Make<T1, T2>(Transform target, ABSTweenPlugin<T1, T2, NoOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            return DOTween.To(plugin, getter, setter, endValue, duration).SetTarget(target);
        }

        private static ValuePlugin<Vector3> EulerPlugin(RotateMode mode)
        {
            return mode == RotateMode.Fast ? ValuePlugins.ShortEulers : ValuePlugins.Vectors;
        }

        private static Vector3 WithAxis(Vector3 v, int axis, float value)
        {
            if (axis == 0)
            {
                v.x = value;
            }
            else if (axis == 1)
            {
                v.y = value;
            }
            else
            {
                v.z = value;
            }
            return v;
        }

        // Snapping rounds the values to whole numbers.
        private static DOSetter<float> Snap(DOSetter<float> setter, bool snapping)
        {
            return snapping ? x => setter((float)Math.Round(x)) : setter;
        }

        private static DOSetter<Vector3> Snap(DOSetter<Vector3> setter, bool snapping)
        {
            return snapping ? v => setter(new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z))) : setter;
        }
    }
}
