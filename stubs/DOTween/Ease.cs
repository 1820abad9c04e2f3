// Stand-in for DOTween's Ease: the easing curves the game names; OutQuad is the default of tweeners, Linear of sequences.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        InOutSine,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        OutQuart,
        InQuint,
        OutExpo,
        InBack
    }
}
