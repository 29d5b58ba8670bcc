// Stand-in for DOTween's TweenerCore<T1,T2,TPlugOptions> (DG.Tweening.Core): a tween that moves a value from where it is to an end value through a plugin.
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        internal readonly ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        internal readonly DOGetter<T1> getter;
        internal readonly DOSetter<T1> setter;
        internal readonly T2 endValue;
        internal readonly float duration;
        internal TPlugOptions plugOptions;
        internal T2 startValue;
        internal T2 changeValue;

        internal TweenerCore(ABSTweenPlugin<T1, T2, TPlugOptions> plugin, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration)
        {
            this.plugin = plugin;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override float LoopDuration
        {
            get { return duration; }
        }

        /// <summary>The start is read when the tween first plays, after its delay.</summary>
        internal override void Startup()
        {
            startValue = plugin.ConvertToStartValue(getter());
            changeValue = plugin.GetChangeValue(startValue, endValue);
        }

        internal override void Render(int fromLoop, float fromPosition, int loop, float position, bool atEnd)
        {
            // Every ease but a custom curve ends exactly at 1, so the end value lands exactly.
            float eased = atEnd && customEase == null ? 1f : EasedPosition(position);
            setter(plugin.Evaluate(plugOptions, startValue, changeValue, eased));
        }
    }
}
