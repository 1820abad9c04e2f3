// Stand-in for DOTween's DOGetter: reads the value a tween changes.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}
