// Stand-in for DOTween's Tween (DG.Tweening): the base of tweens and sequences, with their settings, callbacks and clock.
using System;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>
        /// Called once when the tween reaches its end (callers may also set or add to it
        /// directly). A tween killed before its end never calls it.
        /// </summary>
        public TweenCallback onComplete;

        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onKill;

        internal object id;
        internal object target;
        internal float delay;
        // -1 plays forever.
        internal int loops = 1;
        internal Ease easeType = DOTween.DefaultEase;
        internal Func<float, float> customEase;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool isActive = true;
        // A tween inside a sequence is moved by the sequence, not by DOTween's update.
        internal bool isNested;
        internal bool hasStarted;
        internal bool isComplete;

        // Time given to the tween since it began, its delay included.
        private float _time;
        // The loop being played and the time into it.
        private int _loop;
        private float _position;

        /// <summary>Length of one loop, without the delay.</summary>
        internal abstract float LoopDuration { get; }

        /// <summary>Delay and every loop; a tween that loops forever counts one loop.</summary>
        internal float FullDuration
        {
            get { return delay + LoopDuration * Math.Max(loops, 1); }
        }

        internal float ElapsedTime(bool includeLoops)
        {
            return includeLoops ? _loop * LoopDuration + _position : _position;
        }

        /// <summary>Eased progress at `position` seconds into a loop.</summary>
        internal float EasedPosition(float position)
        {
            float duration = LoopDuration;
            if (customEase != null)
            {
                return customEase(duration <= 0 ? 1f : position / duration);
            }
            return EaseManager.Evaluate(easeType, position, duration);
        }

        internal void Advance(float deltaTime)
        {
            if (isPlaying)
            {
                GoTo(_time + deltaTime, false);
            }
        }

        /// <summary>
        /// Moves the tween to `time` (seconds since it began, delay included), or to its end when
        /// `toEnd` is set, and calls start, update and completion as they come due.
        /// </summary>
        internal void GoTo(float time, bool toEnd)
        {
            if (!isActive || isComplete)
            {
                return;
            }
            _time = time;
            if (!toEnd && time < delay)
            {
                return;
            }
            if (!hasStarted)
            {
                hasStarted = true;
                Startup();
                Call(onStart);
                if (!isActive)
                {
                    return;
                }
            }

            float duration = LoopDuration;
            float elapsed = time - delay;
            bool atEnd = toEnd || duration <= 0 || (loops >= 0 && elapsed >= duration * loops);
            int loop;
            float position;
            if (atEnd)
            {
                loop = Math.Max(Math.Max(loops, 1) - 1, _loop);
                position = duration;
            }
            else
            {
                loop = (int)(elapsed / duration);
                position = elapsed - loop * duration;
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                    position = duration;
                }
            }

            int fromLoop = _loop;
            float fromPosition = _position;
            _loop = loop;
            _position = position;
            Render(fromLoop, fromPosition, loop, position, atEnd);
            if (!isActive)
            {
                return;
            }
            Call(onUpdate);
            if (atEnd && isActive)
            {
                isComplete = true;
                Call(onComplete);
                if (autoKill && !isNested)
                {
                    DoKill(false);
                }
            }
        }

        /// <summary>Back to the start, for a sequence's next loop; start values are kept.</summary>
        internal void Rewind()
        {
            isComplete = false;
            _time = 0;
            _loop = 0;
            _position = 0;
        }

        /// <summary>
        /// Stops the tween for good. With `complete` it first goes to its end and calls its
        /// completion; otherwise no completion is called. Kill callbacks are called either way.
        /// </summary>
        internal void DoKill(bool complete)
        {
            if (!isActive)
            {
                return;
            }
            if (complete && !isComplete)
            {
                GoTo(float.PositiveInfinity, true);
                if (!isActive)
                {
                    return;
                }
            }
            isActive = false;
            isPlaying = false;
            OnKilled();
            Call(onKill);
        }

        /// <summary>Runs once, when the delay is over and the tween first plays.</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Applies the tween at `position` seconds into loop `loop`, coming from the
        /// previous loop and position.</summary>
        internal abstract void Render(int fromLoop, float fromPosition, int loop, float position, bool atEnd);

        internal virtual void OnKilled()
        {
        }

        private static void Call(TweenCallback callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
