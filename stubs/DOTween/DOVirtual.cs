// Stand-in for DOTween's DOVirtual: a call after a delay, as a tween (killing it cancels the call).
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence sequence = DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
            sequence.ignoreTimeScale = ignoreTimeScale;
            return sequence;
        }
    }
}
