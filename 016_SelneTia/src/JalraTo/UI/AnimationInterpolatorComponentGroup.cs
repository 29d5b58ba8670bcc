/*
 * Serializable group of component-based interpolators; the generic group base forwards every state
 * and animation call to each member.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationInterpolatorComponentGroup : AnimationInterpolatorGroupBase<AnimationInterpolatorBaseComponent>
    {
        public AnimationInterpolatorComponentGroup(string description, AnimationInterpolatorBaseComponent[] animationInterpolator) : base(description, animationInterpolator)
        {
        }
    }
}
