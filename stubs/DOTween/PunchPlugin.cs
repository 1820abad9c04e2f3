// Stand-in for DOTween's punch tweens (DOPunchPosition, DOPunchScale): swings the value toward the punch and back
// like a spring, `vibrato` half swings that shrink evenly to nothing, and ends where it started. Swings the other
// way reach `elasticity` times as far (0: never past the start).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal sealed class PunchPlugin : ABSTweenPlugin<Vector3, Vector3, NoOptions>
    {
        private readonly int vibrato;
        private readonly float elasticity;

        public PunchPlugin(int vibrato, float elasticity)
        {
            this.vibrato = Math.Max(vibrato, 1);
            this.elasticity = elasticity;
        }

        public override Vector3 ConvertToStartValue(TweenerCore<Vector3, Vector3, NoOptions> t, Vector3 value)
        {
            return value;
        }

        // A punch is always an offset from the start.
        public override void SetRelativeEndValue(TweenerCore<Vector3, Vector3, NoOptions> t)
        {
        }

        // The change is the punch itself.
        public override void SetChangeValue(TweenerCore<Vector3, Vector3, NoOptions> t)
        {
            t.changeValue = t.endValue;
        }

        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, Vector3 changeValue)
        {
            return (float)Math.Sqrt(changeValue.x * changeValue.x + changeValue.y * changeValue.y + changeValue.z * changeValue.z) / unitsXSecond;
        }

        public override void EvaluateAndApply(NoOptions options, Tween t, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float fraction, Vector3 startValue, Vector3 changeValue)
        {
            float swings = Math.Max(0f, Math.Min(fraction, 1f)) * vibrato;
            int swing = Math.Min((int)swings, vibrato - 1);
            float wave = (float)Math.Sin(Math.PI * swings) * (1f - (float)swing / vibrato);
            if (wave < 0f)
            {
                wave *= elasticity;
            }
            setter(startValue + changeValue * wave);
        }
    }
}
