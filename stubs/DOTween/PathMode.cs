// Stand-in for DOTween's PathMode: how a path tween turns its target (it does not turn it here).
namespace DG.Tweening
{
    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sideways2D
    }
}
