/*
 * Serializable interpolator pairing a ParticleSystem with its emission behaviour; logic inherited.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationParticlesEmissionInterpolator : AnimationInterpolator<ParticleSystem, ParticlesEmissionInOutInterpolatorBehaviourBase>
    {
    }
}
