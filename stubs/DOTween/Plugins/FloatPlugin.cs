// Stand-in for DOTween's FloatPlugin (DG.Tweening.Plugins): tweens a float.
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins
{
    public class FloatPlugin : ABSTweenPlugin<float, float, FloatOptions>
    {
        public override float ConvertToStartValue(float value)
        {
            return value;
        }

        public override float GetChangeValue(float startValue, float endValue)
        {
            return endValue - startValue;
        }

        /// <summary>
        /// Ignores options.snapping, which in DOTween rounds the result.
        /// </summary>
        public override float Evaluate(FloatOptions options, float startValue, float changeValue, float easedPosition)
        {
            return startValue + changeValue * easedPosition;
        }
    }
}
