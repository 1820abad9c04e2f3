// Stand-in for DOTween's DOSetter: writes the value a tween changes.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
