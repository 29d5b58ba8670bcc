// Stand-in for DOTween's Vector2Plugin (DG.Tweening.Plugins): tweens a Vector2.
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    public class Vector2Plugin : ABSTweenPlugin<Vector2, Vector2, VectorOptions>
    {
        public override Vector2 ConvertToStartValue(Vector2 value)
        {
            return value;
        }

        public override Vector2 GetChangeValue(Vector2 startValue, Vector2 endValue)
        {
            return endValue - startValue;
        }

        /// <summary>
        /// Ignores axisConstraint and snapping, which DOTween's VectorOptions apply to the result.
        /// </summary>
        public override Vector2 Evaluate(VectorOptions options, Vector2 startValue, Vector2 changeValue, float easedPosition)
        {
            return startValue + changeValue * easedPosition;
        }
    }
}
