// Stand-in for DOTween's FloatPlugin, IntPlugin, Vector3Plugin and ColorPlugin: start + change * fraction, for
// any value type given its arithmetic.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins
{
    /// <summary>
    /// Applies start plus change times the fraction it is given, ignoring the tween, getter and
    /// options; DOTween's plugins take elapsed time and duration instead, and add the
    /// incremental-loop offsets themselves.
    /// </summary>
    internal sealed class ValuePlugin<T> : ABSTweenPlugin<T, T, NoOptions>
    {
        private readonly Func<T, T, T> add;
        private readonly Func<T, T, T> subtract;
        private readonly Func<T, float, T> scale;
        private readonly Func<T, float> length;

        public ValuePlugin(Func<T, T, T> add, Func<T, T, T> subtract, Func<T, float, T> scale, Func<T, float> length)
        {
            this.add = add;
            this.subtract = subtract;
            this.scale = scale;
            this.length = length;
        }

        public override T ConvertToStartValue(TweenerCore<T, T, NoOptions> t, T value)
        {
            return value;
        }

        public override void SetRelativeEndValue(TweenerCore<T, T, NoOptions> t)
        {
            t.endValue = add(t.startValue, t.endValue);
        }

        public override void SetChangeValue(TweenerCore<T, T, NoOptions> t)
        {
            t.changeValue = subtract(t.endValue, t.startValue);
        }

        public override float GetSpeedBasedDuration(NoOptions options, float unitsXSecond, T changeValue)
        {
            return length(changeValue) / unitsXSecond;
        }

        public override void EvaluateAndApply(NoOptions options, Tween t, DOGetter<T> getter, DOSetter<T> setter, float fraction, T startValue, T changeValue)
        {
            setter(add(startValue, scale(changeValue, fraction)));
        }
    }
}
