/*
 * Composite IInterpolationInfo that lets several property changes, such as the two anchor tweens
 * of one animation, be completed or force-updated as a unit. Each call is passed to every member
 * in the order they were added, and an empty group does nothing.
 */
using System.Collections.Generic;

namespace SelneTia.JalraTo.UI
{
    public class InterpolationInfoGroup : IInterpolationInfo
    {
        private List<IInterpolationInfo> _IInterpolationInfos = new List<IInterpolationInfo>();

        public void Add(IInterpolationInfo info)
        {
            _IInterpolationInfos.Add(info);
        }
        public void AnimationCompleted()
        {
            foreach (var interpolationInfo in _IInterpolationInfos)
            {
                interpolationInfo.AnimationCompleted();
            }
        }
        
        public void ForceUpdate()
        {
            foreach (var interpolationInfo in _IInterpolationInfos)
            {
                interpolationInfo.ForceUpdate();
            }
        }

    }
}
