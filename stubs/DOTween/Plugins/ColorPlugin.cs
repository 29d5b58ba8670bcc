// Stand-in for DOTween's ColorPlugin (DG.Tweening.Plugins): tweens a Color, every channel alpha included.
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    public class ColorPlugin : ABSTweenPlugin<Color, Color, ColorOptions>
    {
        public override Color ConvertToStartValue(Color value)
        {
            return value;
        }

        public override Color GetChangeValue(Color startValue, Color endValue)
        {
            return new Color(endValue.r - startValue.r, endValue.g - startValue.g, endValue.b - startValue.b, endValue.a - startValue.a);
        }

        /// <summary>
        /// The options are ignored, so alphaOnly never limits the tween to alpha as it does in
        /// DOTween.
        /// </summary>
        public override Color Evaluate(ColorOptions options, Color startValue, Color changeValue, float easedPosition)
        {
            return new Color(
                startValue.r + changeValue.r * easedPosition,
                startValue.g + changeValue.g * easedPosition,
                startValue.b + changeValue.b * easedPosition,
                startValue.a + changeValue.a * easedPosition);
        }
    }
}
