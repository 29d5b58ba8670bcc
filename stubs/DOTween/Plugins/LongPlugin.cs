// Stand-in for DOTween's LongPlugin (DG.Tweening.Plugins): tweens a long, rounded to the nearest whole number.
using System;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins
{
    public class LongPlugin : ABSTweenPlugin<long, long, NoOptions>
    {
        public override long ConvertToStartValue(long value)
        {
            return value;
        }

        public override long GetChangeValue(long startValue, long endValue)
        {
            return endValue - startValue;
        }

        public override long Evaluate(NoOptions options, long startValue, long changeValue, float easedPosition)
        {
            return startValue + (long)Math.Round(changeValue * (double)easedPosition);
        }
    }
}
