// Stand-in for DOTween's shake tweens (DOShakePosition, DOShakeRotation): moves the value through `vibrato` random
// offsets a second, each within the strength on every axis and turned about half a circle from the last, give or
// take up to `randomness` degrees; with fadeOut they shrink to nothing. It ends where it started. The offsets use
// UnityEngine.Random, so Random.InitState makes them repeat.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal sealed class ShakePlugin : ABSTweenPlugin<Vector3, Vector3, NoOptions>
    {
        private readonly int vibrato;
        private readonly float randomness;
        private readonly bool fadeOut;
        private Vector3[] offsets;

        public ShakePlugin(int vibrato, float randomness, bool fadeOut)
        {
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.fadeOut = fadeOut;
        }

        // Draws the offsets, the first and last zero; the end value given is the strength.
        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, NoOptions> t, Vector3 value)
        {
            int count = Math.Max(2, (int)Math.Round(vibrato * t.duration));
            offsets = new Vector3[count + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < count; i++)
            {
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                float size = fadeOut ? 1f - (float)i / count : 1f;
                float cos = (float)Math.Cos(angle * Math.PI / 180.0) * size;
                float sin = (float)Math.Sin(angle * Math.PI / 180.0) * size;
                // x and y swing round the circle; z swings with x.
                offsets[i] = new Vector3(t.endValue.x * cos, t.endValue.y * sin, t.endValue.z * cos);
            }
            return value;
        }

        // A shake is always about the start.
        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, NoOptions> t)
        {
        }

        // The change is the strength.
        public override void SetChangeValue(TweenerCore<Vector3, Vector3, NoOptions> t)
        {
            t.changeValue = t.endValue;
        }

        // The duration counts in seconds: a shake goes nowhere.
        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, Vector3 changeValue)
        {
            return unitsXSecond;
        }

        public override void EvaluateAndApply(NoOptions options, Tween t, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float fraction, Vector3 startValue, Vector3 changeValue)
        {
            int last = offsets.Length - 1;
            float along = Math.Max(0f, Math.Min(fraction, 1f)) * last;
            int i = Math.Min((int)along, last - 1);
            float part = along - i;
            setter(startValue + offsets[i] * (1f - part) + offsets[i + 1] * part);
        }
    }
}
