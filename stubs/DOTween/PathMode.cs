// Stand-in for DOTween's PathMode: the kind of path, which decides how SetLookAt turns the object.
namespace DG.Tweening
{
    public enum PathMode
    {
        Full3D,
        TopDown2D
    }
}
