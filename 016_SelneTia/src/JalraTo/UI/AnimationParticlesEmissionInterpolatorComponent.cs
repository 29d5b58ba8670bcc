/*
 * Component specialisation that animates a particle system's emission rate through an emission
 * behaviour asset.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public class AnimationParticlesEmissionInterpolatorComponent:AnimationGenericInterpolatorComponent<ParticleSystem, ParticlesEmissionInOutInterpolatorBehaviourBase>
    {
    }
}
