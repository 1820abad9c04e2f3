// Stand-in for DOTween's TweenCallback: what OnStart, OnUpdate, OnComplete and sequence callbacks call.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
