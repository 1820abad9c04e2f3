// Stand-in for DOTween's PathType: how a path joins its points.
namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }
}
