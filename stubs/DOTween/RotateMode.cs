// Stand-in for DOTween's RotateMode: how DORotate, DOLocalRotate and DOBlendableRotateBy turn.
namespace DG.Tweening
{
    public enum RotateMode
    {
        // To the end angles the short way round (each axis at most 180 degrees).
        Fast,
        // To the end angles the whole way, beyond 360 degrees if they say so.
        FastBeyond360,
        // Turns by the given angles about the axes of the space the tween works in.
        WorldAxisAdd,
        // Turns by the given angles about the object's own axes.
        LocalAxisAdd
    }
}
