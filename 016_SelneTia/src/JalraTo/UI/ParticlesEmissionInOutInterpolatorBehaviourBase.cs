/*
 * Behaviour asset that tweens a particle system's emission rate multiplier between the serialized
 * start, in and out values using DOTween's float plugin.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [CreateAssetMenu(fileName = "ParticlesEmissionInOutInterpolatorBehaviour", menuName = "JalraTo/InterpolatorBehaviours/ParticlesEmissionInOutInterpolatorBehaviour", order = 6)]
    public class ParticlesEmissionInOutInterpolatorBehaviourBase : AbstractGenericInOutInterpolatorBehaviourBase<ParticleSystem, float, FloatOptions>
    {
        protected override DOGetter<float> PropertyGetter(ParticleSystem target)
        {
            return delegate() { return target.emission.rateOverTimeMultiplier; };
        }

        protected override DOSetter<float> PropertySetter(ParticleSystem target)
        {
            return delegate(float x)
            {
                // The emission module is a struct returned by value, so it goes into a local
                // first; its setter still writes through to the particle system, whereas assigning
                // through target.emission directly would not compile.
                var emission = target.emission;
                emission.rateOverTimeMultiplier = x;
            };
        }

        protected override ABSTweenPlugin<float, float, FloatOptions> Plugin
        {
            get
            {
                // The plugin is built on first use and reused.
                if (_plugin == null)
                {
                    _plugin = new FloatPlugin();
                }

                return _plugin;
            }
        }


    }
}
