/*
 * Behaviour asset that animates an Image's fillAmount between the serialized start, in and out
 * values using DOTween's float plugin.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    [CreateAssetMenu(fileName = "FillImageInOutInterpolatorBehaviour", menuName = "JalraTo/InterpolatorBehaviours/FillImageInOutInterpolatorBehaviour", order = 4)]
    public class FillImageInOutInterpolatorBehaviourBase :   AbstractGenericInOutInterpolatorBehaviourBase<Image, float, FloatOptions>
    {
        protected override DOGetter<float> PropertyGetter(Image target)
        {
            // The getter and setter capture the target, so each tween reads and writes that Image
            // directly.
            return delegate() { return target.fillAmount; };
        }

        protected override DOSetter<float> PropertySetter(Image target)
        {
            return delegate(float x) { target.fillAmount = x; };
        }

        protected override ABSTweenPlugin<float, float, FloatOptions> Plugin
        {
            get
            {
                // The float plugin is created on first use and then reused for every tween this
                // asset starts.
                if (_plugin == null)
                {
                    _plugin = new FloatPlugin();
                }

                return _plugin;
            }
        }
    }
}
