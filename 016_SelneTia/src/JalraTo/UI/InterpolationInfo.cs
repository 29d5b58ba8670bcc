/*
 * Record of one property change that keeps the setter and destination value; it counts as in
 * progress from creation until AnimationCompleted is called.
 */
using DG.Tweening.Core;

namespace SelneTia.JalraTo.UI
{
    public class InterpolationInfo<TargetType, PropertyType> : IInterpolationInfo
    {
        private DOGetter<PropertyType> _getter;
        private DOSetter<PropertyType> _setter;
        private PropertyType _destalue;
        private bool _inProgress;

        public InterpolationInfo(DOGetter<PropertyType> getter, DOSetter<PropertyType> setter, PropertyType _destalue)
        {
            _getter = getter;
            _setter = setter;
            this._destalue = _destalue;
            _inProgress = true;
        }

        public void AnimationCompleted()
        {
            _inProgress = false;
        }

        /// <summary>
        /// Rewrites the destination only once the change has finished, so it does not compete with
        /// a running tween; with no setter it does nothing.
        /// </summary>
        public void ForceUpdate()
        {
            if(_setter != null && !_inProgress)
                _setter(_destalue);
        }
        
    }
}
