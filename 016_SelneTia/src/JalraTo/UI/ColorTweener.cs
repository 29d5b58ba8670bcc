/*
 * Animates a color between two values through a getter and setter pair using DOTween, starting as
 * soon as it is built. Each forward or reverse run gets a fresh promise that is dispatched when
 * the tween ends, and Reverse either starts at once or waits for the running tween's promise.
 */
using System;
using DG.Tweening;
using UnityEngine;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.Core.Promises;


namespace SelneTia.JalraTo.UI
{
    public class ColorTweener
    {
        private readonly Color _from;
        private readonly Color _to;
        private readonly Action<Color> _setter;
        private readonly Func<Color> _getter;
        private readonly float _duration;

        private Tweener _tweener;
        private IPromise _outcome;

        public ColorTweener(Color from, Color to, Func<Color> getter, Action<Color> setter, float duration)
        {
            _from = from;
            _to = to;
            _setter = setter;
            _getter = getter;
            _duration = duration;
            // The tween starts from the constructor, so any ease must be set right after
            // construction.
            StartTween();
        }
        private void StartTween()
        {
            _outcome = new Promise();
            // The start color is written first so the tween reads it back through the getter as
            // its starting value.
            _setter(_from);
            _tweener = DOTween.To(() => { return _getter(); }, color => { _setter(color); }, _to, _duration).OnComplete(OnTweenComplete);
        }

        public void SetEase(AnimationCurve animationCurve)
        {
            // Applies only to the current tweener; a reverse made later builds a new tweener
            // without this curve.
            _tweener.SetEase(animationCurve);
        }
        public IPromise OnComplete
        {
            // Returns null once a run has finished, until the next Reverse starts one.
            get { return _outcome; }
        }
        private void OnTweenComplete()
        {
            var outcome = _outcome;
            // The field is cleared before dispatching, so a Reverse called from a completion
            // handler sees no running tween and starts at once.
            _outcome = null;
            outcome.Dispatch();
        }

        public void Reverse()
        {
            if (_outcome != null)
            {
                // While a tween is still running, the reverse is chained to run after it
                // completes.
                _outcome.Then(StartReverse);
            }
            else
            {
                StartReverse();
            }
        }

        private void StartReverse()
        {
            _outcome = new Promise();
            // The reverse goes from the current color back to the original start color.
            _tweener = DOTween.To(() => { return _getter(); }, color => { _setter(color); }, _from, _duration).OnComplete(OnTweenComplete);
        }
    }
}
