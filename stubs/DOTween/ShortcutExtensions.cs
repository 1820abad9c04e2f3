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

        // Shakes localPosition through vibrato points a second, each turned up to randomness degrees from straight
        // back, strength far at first and fading out; it ends where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            Vector3 start = target.localPosition;
            int steps = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[steps + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < steps; i++)
            {
                float radians = angle * Mathf.PI / 180f;
                offsets[i] = new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f) * (strength * (steps - i) / steps);
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
            }
            return DOTween.To(ValuePlugins.Floats, () => 0f, progress =>
            {
                float point = progress * steps;
                int i = Math.Min((int)point, steps - 1);
                target.localPosition = start + offsets[i] + (offsets[i + 1] - offsets[i]) * (point - i);
            }, 1f, duration).SetEase(Ease.Linear).SetTarget(target);
        }

        // Kills the tweens whose target or id is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
