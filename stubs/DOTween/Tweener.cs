// Stand-in for DOTween's Tweener: a tween that changes one value from a start to an end (see TweenerCore).
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        // Sets the value at the eased fraction of the change.
        internal abstract void Apply(float fraction);

        // From(): the end value given becomes the start, the current value the end, and the target jumps to the start.
        internal abstract void SetFrom();

        internal override void Render(float fraction, bool callbacks)
        {
            Apply(fraction);
        }

        internal override void StartNewLoop()
        {
            if (loopType == LoopType.Incremental)
            {
                Increment();
            }
        }
    }
}
