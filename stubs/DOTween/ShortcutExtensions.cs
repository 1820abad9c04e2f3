// Stand-in for DOTween's ShortcutExtensions: the Transform tweens the game starts (each has the transform as its
// target, so DOKill on it finds them) and DOKill by target or id on any component.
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

        // Kills the tweens whose target or id is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
