/*
 * Composite component that gathers the interpolators of several child components and wraps them,
 * together with its description, into one AnimationInterpolatorGroup. Because it is itself a base
 * component, it can be listed inside another group.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public class AnimationInterpolatorGroupComponent: AnimationInterpolatorBaseComponent
    {
        [SerializeField] private AnimationInterpolatorBaseComponent[] _animationInterpolator;

        protected AnimationInterpolatorBase[] GetInterpolators()
        {
            AnimationInterpolatorBase[] result = new AnimationInterpolatorBase[_animationInterpolator.Length];
            for (int i = 0; i < _animationInterpolator.Length; i++)
            {
                // Reading the property builds each child's interpolator if it has not been built
                // yet.
                result[i] = _animationInterpolator[i].AnimationInterpolatorScript;
            }
            
            return result;
        }
        
        protected override AnimationInterpolatorBase Initialize()
        {
            return new AnimationInterpolatorGroup(_description, GetInterpolators());
        }
    }
}
