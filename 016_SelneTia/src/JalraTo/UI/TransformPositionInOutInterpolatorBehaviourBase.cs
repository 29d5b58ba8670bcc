/*
 * Behaviour asset that tweens a transform's local position between the serialized start, in and
 * out vectors using DOTween's Vector3 plugin.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [CreateAssetMenu(fileName = "TransformPositionInOutInterpolatorBehaviour", menuName = "JalraTo/InterpolatorBehaviours/TransformPositionInOutInterpolatorBehaviour", order = 3)]
    public class TransformPositionInOutInterpolatorBehaviourBase : AbstractGenericInOutInterpolatorBehaviourBase<Transform, Vector3, VectorOptions>
    {
        protected override DOGetter<Vector3> PropertyGetter(Transform target)
        {
            // Local position is used, so the values are relative to the parent and the element
            // moves with it.
            return delegate() { return target.localPosition; };
        }

        protected override DOSetter<Vector3> PropertySetter(Transform target)
        {
            return delegate(Vector3 x) { target.localPosition = x; };
        }

        protected override ABSTweenPlugin<Vector3, Vector3, VectorOptions> Plugin
        {
            get
            {
                // The Vector3 plugin is created on first use and reused for this asset's tweens.
                if (_plugin == null)
                {
                    _plugin = new Vector3Plugin();
                }

                return _plugin;
            }
        }
    }
}
