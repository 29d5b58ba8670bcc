/*
 * Serializable group of plain interpolators; the generic group base forwards every state and
 * animation call to each member.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationInterpolatorGroup: AnimationInterpolatorGroupBase<AnimationInterpolatorBase>
    {
        public AnimationInterpolatorGroup(string description, AnimationInterpolatorBase[] animationInterpolator)
            : base(description, animationInterpolator)
        {
        }
    }
}
