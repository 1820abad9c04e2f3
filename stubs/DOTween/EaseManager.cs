// Stand-in for DOTween's EaseManager: the easing equations, from the fraction of a loop played to the fraction
// of the change applied (0 at the start, 1 at the end; InBack dips below 0 first).
using System;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        public static float Evaluate(Ease ease, float p, float overshoot)
        {
            float q = 1f - p;
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(p * Math.PI / 2.0);
                case Ease.InOutSine:
                    return (1f - (float)Math.Cos(p * Math.PI)) / 2f;
                case Ease.OutQuad:
                    return 1f - q * q;
                case Ease.InOutQuad:
                    return p < 0.5f ? 2f * p * p : 1f - 2f * q * q;
                case Ease.InCubic:
                    return p * p * p;
                case Ease.OutCubic:
                    return 1f - q * q * q;
                case Ease.InOutCubic:
                    return p < 0.5f ? 4f * p * p * p : 1f - 4f * q * q * q;
                case Ease.OutQuart:
                    return 1f - q * q * q * q;
                case Ease.InQuint:
                    return p * p * p * p * p;
                case Ease.OutExpo:
                    return p >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * p);
                case Ease.InBack:
                    return p * p * ((overshoot + 1f) * p - overshoot);
                default:
                    return p;
            }
        }
    }
}
