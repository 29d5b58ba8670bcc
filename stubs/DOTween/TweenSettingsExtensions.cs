// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): the chained settings and callbacks of a tween; each returns the tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            t.customEase = null;
            return t;
        }

        /// <summary>Eases by the curve: its value at the tween's progress (0 to 1).</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.customEase = animCurve == null ? null : new System.Func<float, float>(animCurve.Evaluate);
            return t;
        }

        /// <summary>Waits `delay` seconds before the tween starts (and reads its start value).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.hasStarted)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>Plays the tween `loops` times, each from the start; -1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            return t;
        }

        /// <summary>An id that DOTween.Kill can find the tween by.</summary>
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        /// <summary>Called once, when the delay is over and the tween starts.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        /// <summary>Called every time the tween has written a new value.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        /// <summary>Called once, when the tween reaches its end.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Called once, when the tween is killed (completed or not).</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }
}
