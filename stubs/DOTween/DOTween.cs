// Stand-in for DOTween's static DOTween class (DG.Tweening): creates tweens and sequences, kills them by id or target, and plays every running tween once a frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>The ease of a tween that is given none.</summary>
        internal const Ease DefaultEase = Ease.OutQuad;

        private static readonly List<Tween> _tweens = new List<Tween>();
        private static readonly FloatPlugin _floatPlugin = new FloatPlugin();
        private static readonly DoublePlugin _doublePlugin = new DoublePlugin();
        private static readonly LongPlugin _longPlugin = new LongPlugin();
        private static readonly Vector2Plugin _vector2Plugin = new Vector2Plugin();
        private static readonly ColorPlugin _colorPlugin = new ColorPlugin();

        /// <summary>Makes sure the frame loop plays the tweens; creating a tween does it too.</summary>
        public static void Init()
        {
            DOTweenComponent.Create();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(_floatPlugin, getter, setter, endValue, duration);
        }

        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return To(_doublePlugin, getter, setter, endValue, duration);
        }

        public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return To(_longPlugin, getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return To(_vector2Plugin, getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return To(_colorPlugin, getter, setter, endValue, duration);
        }

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct, IPlugOptions
        {
            TweenerCore<T1, T2, TPlugOptions> tween = new TweenerCore<T1, T2, TPlugOptions>(plugin, getter, setter, endValue, duration);
            Add(tween);
            return tween;
        }

        /// <summary>Tweens a float that only the setter sees, from `startValue` to `endValue`.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(_floatPlugin, () => startValue, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        /// <summary>
        /// Kills every running tween whose id or target is `targetOrId`, completing them first
        /// when `complete` is set; returns how many were killed.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int killed = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.isActive && !tween.isNested && (Equals(targetOrId, tween.id) || Equals(targetOrId, tween.target)))
                {
                    tween.DoKill(complete);
                    killed++;
                }
            }
            return killed;
        }

        /// <summary>
        /// Plays every running tween `deltaTime` seconds on; the frame loop calls it once a frame
        /// (through DOTweenComponent). Tweens created during the call start on the next one.
        /// A tween that throws is logged and killed; the others go on.
        /// </summary>
        public static void Update(float deltaTime)
        {
            if (_tweens.Count == 0)
            {
                return;
            }
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.isActive || tween.isNested)
                {
                    continue;
                }
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    try
                    {
                        tween.DoKill(false);
                    }
                    catch (Exception killException)
                    {
                        UnityEngine.Debug.LogException(killException);
                    }
                }
            }
            _tweens.RemoveAll(IsDone);
        }

        /// <summary>Drops every tween without a callback.</summary>
        internal static void Forget()
        {
            _tweens.Clear();
        }

        private static bool IsDone(Tween tween)
        {
            return !tween.isActive || tween.isNested;
        }

        private static void Add(Tween tween)
        {
            DOTweenComponent.Create();
            _tweens.Add(tween);
        }
    }
}
