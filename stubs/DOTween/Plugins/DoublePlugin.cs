// Stand-in for DOTween's DoublePlugin (DG.Tweening.Plugins): tweens a double.
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins
{
    public class DoublePlugin : ABSTweenPlugin<double, double, NoOptions>
    {
        public override double ConvertToStartValue(double value)
        {
            return value;
        }

        public override double GetChangeValue(double startValue, double endValue)
        {
            return endValue - startValue;
        }

        public override double Evaluate(NoOptions options, double startValue, double changeValue, float easedPosition)
        {
            // Incremental loops never shift the start here, unlike DOTween, which adds one change
            // per finished loop.
            return startValue + changeValue * easedPosition;
        }
    }
}
