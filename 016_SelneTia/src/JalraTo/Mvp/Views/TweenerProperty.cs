/*
 * Holds a value that derived classes either set at once or animate with DOTween, sharing float
 * fields that track tween progress; OnKill ends any running tween.
 */
using DG.Tweening;

namespace SelneTia.JalraTo.Mvp.Views
{
    public abstract class TweenerProperty<T> : ITweenerProperty<T>
    {
        protected T _value;

        protected float _current;
        protected float _tweenBase;
        protected float _tweenTarget;
        protected float _currentDelta;

        protected Tweener _tween;

        protected TweenerProperty()
        {
        }

        protected TweenerProperty(T value)
        {
            UpdateValue(value);
        }

        public T Value => _value;

        public abstract T JumpTo(T targetValue);

        public abstract void TweenTo(T targetValue, float tweenTime, TweenCallback start, TweenCallback onUpdate, TweenCallback onComplete);

        protected void UpdateValue(T newValue)
        {
            if (_value != null && _value.Equals(newValue))
            {
                return;
            }

            _value = newValue;
        }

        public virtual void OnKill()
        {
            // Passing true completes the tween before killing it, so its final value and
            // completion callback still apply.
            _tween?.Kill(true);
        }
    }
}
