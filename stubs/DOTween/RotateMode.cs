// Stand-in for DOTween's RotateMode: how a rotation tween reads its angles.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        // Adds the angles about the world axes.
        WorldAxisAdd,
        // Adds the angles about the object's own axes.
        LocalAxisAdd
    }
}
