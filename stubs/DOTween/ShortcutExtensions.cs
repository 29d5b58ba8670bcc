// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the DO... tweens on Unity components, which take the component as their target.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        /// <summary>Tweens the transform's local scale.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(new Vector3Plugin(), () => target.localScale, x => target.localScale = x, endValue, duration);
            t.target = target;
            return t;
        }

        /// <summary>Kills the tweens started on this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
