// Stand-in for DOTween's Vector3Plugin (DG.Tweening.Plugins): tweens a Vector3.
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    public class Vector3Plugin : ABSTweenPlugin<Vector3, Vector3, VectorOptions>
    {
        public override Vector3 ConvertToStartValue(Vector3 value)
        {
            return value;
        }

        public override Vector3 GetChangeValue(Vector3 startValue, Vector3 endValue)
        {
            return endValue - startValue;
        }

        /// <summary>
        /// Ignores axisConstraint and snapping, which DOTween's VectorOptions apply to the result.
        /// </summary>
        public override Vector3 Evaluate(VectorOptions options, Vector3 startValue, Vector3 changeValue, float easedPosition)
        {
            return startValue + changeValue * easedPosition;
        }
    }
}
