// Stand-in for DOTween's easing (DG.Tweening.Core.Easing): turns a tween's time into its eased progress.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        /// <summary>
        /// A fixed overshoot for both Back eases; DOTween uses the tween's overshootOrAmplitude,
        /// which is 1.70158 by default.
        /// </summary>
        private const float BackOvershoot = 1.70158f;

        /// <summary>
        /// Progress (0 at the start, 1 at the end; Back curves go past both) after `time` of
        /// `duration` seconds.
        /// </summary>
        public static float Evaluate(Ease ease, float time, float duration)
        {
            float t = duration <= 0 ? 1f : time / duration;
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.InOutCubic:
                    if (t < 0.5f)
                    {
                        return 4 * t * t * t;
                    }
                    t = 2 * t - 2;
                    return 0.5f * t * t * t + 1;
                case Ease.OutQuart:
                    t -= 1;
                    return 1 - t * t * t * t;
                case Ease.OutExpo:
                    return t >= 1 ? 1f : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1) * t - BackOvershoot);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((BackOvershoot + 1) * t + BackOvershoot) + 1;
                case Ease.OutBounce:
                    return Bounce(t);
                // Every ease without a case above is linear in this stub, while DOTween gives each
                // ease its own curve.
                default:
                    return t;
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
