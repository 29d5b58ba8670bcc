using SelneTia.JalraTo.Core.Extensions;

namespace SelneTia.JalraTo.Mvp.Views
{
    using DG.Tweening;
    using DG.Tweening.Core;

    /// <summary>
    /// The mission progress tweener property.
    /// </summary>
    public class MissionProgressTweenerProperty : TweenerProperty<float>
    {
        // The Current remap value.
        private float _currentRemap;

        /// <summary>
        /// Initializes a new instance of the <see cref="MissionProgressTweenerProperty"/> class.
        /// </summary>
        public MissionProgressTweenerProperty()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissionProgressTweenerProperty"/> class.
        /// </summary>
        /// <param name="initialProgress">Initial progress in the range of 0 .. 1.</param>
        public MissionProgressTweenerProperty(float initialProgress) : base(initialProgress)
        {
        }

        /// <summary>
        /// Sets current progress with specified target value.
        /// </summary>
        /// <param name="targetValue">The targetValue of range 0 .. 1.</param>
        /// <returns>Return progress range between 0.2 .. 1.0.</returns>
        public override float JumpTo(float targetValue)
        {
            // JumpTo does not change _value. It stores the raw progress and returns the remapped
            // display value.
            _current = targetValue;
            // Progress 0 to 1 maps to 0.2 to 1, so the bar is never drawn empty. For example, 0.5
            // gives 0.6.
            _currentRemap = _current.Remap(0f, 1f, 0.2f, 1f);

            return _currentRemap;
        }

        /// <summary>
        /// Sets current progress with specified target value And tween time.
        /// </summary>
        /// <param name="targetValue">The targetValue of range 0 .. 1.</param>
        /// <param name="tweenTime">The tween duration.</param>
        /// <param name="start">The delegate to invoke when it start to tween.</param>
        /// <param name="onUpdate">The delegate to invoke when update a tween.</param>
        /// <param name="onComplete">The delegate to invoke when complete a tween.</param>
        public override void TweenTo(float targetValue, float tweenTime, TweenCallback start, TweenCallback onUpdate, TweenCallback onComplete)
        {
            start?.Invoke();

            // The tween runs a delta from 0 to targetValue and adds it to the starting progress,
            // so targetValue is the amount added. For example, base 0.3 with target 0.2 ends at
            // 0.5.
            _currentDelta = 0f;
            _tweenBase = _current;
            _tweenTarget = targetValue;

            // Only _current changes while tweening, so callers read progress through their
            // onUpdate callback.
            _tween = DOTween.To(() => _currentDelta, x =>
            {
                _currentDelta = x;
                _current = _tweenBase + _currentDelta;
            }, _tweenTarget, tweenTime);

            _tween.OnUpdate(onUpdate);
            _tween.OnComplete(onComplete);
        }
    }
}
