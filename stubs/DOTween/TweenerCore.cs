// Stand-in for DOTween's TweenerCore: a tweener over a getter and a setter, whose plugin reads, offsets and
// applies the values (see ABSTweenPlugin for what a plugin does with the fields below).
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Incremental loops shift the stored values: Increment makes the old end the start and moves
    /// the end one change further (0 to 10 becomes 10 to 20), whereas DOTween keeps them and adds
    /// the change once per completed loop when it evaluates.
    /// </summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        internal readonly ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        private bool valuesSet;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.plugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            if (!valuesSet)
            {
                valuesSet = true;
                startValue = plugin.ConvertToStartValue(this, getter());
                if (isRelative)
                {
                    plugin.SetRelativeEndValue(this);
                }
                plugin.SetChangeValue(this);
            }
            // In a sequence the duration stays as given, as in DOTween.
            if (isSpeedBased && sequenceParent == null)
            {
                duration = plugin.GetSpeedBasedDuration(plugOptions, duration, changeValue);
            }
        }

        internal override void SetFrom()
        {
            T2 current = plugin.ConvertToStartValue(this, getter());
            if (isRelative)
            {
                startValue = current;
                plugin.SetRelativeEndValue(this);
            }
            startValue = endValue;
            endValue = current;
            plugin.SetChangeValue(this);
            valuesSet = true;
            Apply(0f);
        }

        internal override void Apply(float fraction)
        {
            plugin.EvaluateAndApply(plugOptions, this, getter, setter, fraction, startValue, changeValue);
        }

        internal override void Increment()
        {
            startValue = endValue;
            endValue = changeValue;
            plugin.SetRelativeEndValue(this);
        }
    }
}
