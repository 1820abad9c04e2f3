// Stand-in for DOTween's ABSTweenPlugin: the base of a plugin that lets DOTween.To tween a type of the game's own.
//
// The contract here is smaller than DOTween's. A plugin tweens values of type T1 (what the getter returns and the
// setter takes) through values of type T2 (the tween's startValue, endValue and changeValue fields); TPlugOptions
// is the tween's plugOptions (NoOptions when the plugin needs none). One plugin object may serve many tweens.
// A plugin overrides all five members:
//   ConvertToStartValue(t, value)    the start value, from what the getter returned when the tween starts playing
//   SetRelativeEndValue(t)           for SetRelative(): make the end absolute: t.endValue = t.startValue + t.endValue
//   SetChangeValue(t)                t.changeValue = t.endValue - t.startValue
//   GetSpeedBasedDuration(options, unitsXSecond, changeValue)
//                                    for SetSpeedBased(): the seconds the change takes at that speed
//   EvaluateAndApply(options, t, getter, setter, fraction, startValue, changeValue)
//                                    set the value at that point: setter(startValue + changeValue * fraction), where
//                                    fraction is the eased part of the loop played: 0 at the start, 1 at the end
//                                    (InBack goes below 0 first)
// The tween does the rest: delay, easing, loops, From(). An Incremental loop sets startValue to the last endValue,
// then endValue to changeValue and calls SetRelativeEndValue.
using DG.Tweening.Core;

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        public abstract T2 ConvertToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        public abstract void SetRelativeEndValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        public abstract float GetSpeedBasedDuration(TPlugOptions options, float unitsXSecond, T2 changeValue);

        public abstract void EvaluateAndApply(TPlugOptions options, Tween t, DOGetter<T1> getter, DOSetter<T1> setter, float fraction, T2 startValue, T2 changeValue);
    }
}
