// Stand-in for DOTween's LoopType: how a tween plays its next loop.
namespace DG.Tweening
{
    public enum LoopType
    {
        // Starts again from the start value.
        Restart,
        // Plays back and forth.
        Yoyo,
        // Starts again from where the last loop ended, going the same change further.
        Incremental
    }
}
