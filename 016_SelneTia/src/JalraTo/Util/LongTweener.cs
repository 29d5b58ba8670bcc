/*
 * Tweens a long from a start value to an end value with DOTween, storing each intermediate value
 * and passing it to a callback. The tween is created in the constructor and exposed through
 * Tweener.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using SelneTia.JalraTo.Core.Extensions.CSharp;

namespace SelneTia.JalraTo.Util
{
    public class LongTweener
    {
        public LongTweener(long startValue, long endValue, float duration, Action<long> onSetCallback)
        {
            // The field and the callback are set before the tween is created, so the getter and
            // setter it uses see the start value and the callback.
            _currentValue = startValue;
            _onSet = onSetCallback;
            _tweener = To(GetCurrentValue, SetCurrentValue, endValue, duration);
        }

        public Tweener Tweener { get { return _tweener; } }

        private long _currentValue;
        private readonly Tweener _tweener;
        private Action<long> _onSet;

        private long GetCurrentValue()
        {
            return _currentValue;
        }

        private void SetCurrentValue(long value)
        {
            _currentValue = value;
            _onSet.Call(value);
        }

        private Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return DOTween.To(() => getter(), x => setter(x), endValue, duration);
        }
    }
}
