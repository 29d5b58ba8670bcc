/*
 * Runs a callback after a given number of steps of the shared CoroutineScheduler by handing it an
 * iterator. The running flag and the stored routine let Stop cancel a pending wait.
 */
using System;
using System.Collections;
using SelneTia.Framework.Utilities.CoroutineScheduler;

namespace SelneTia.Framework.Utility.Timer
{
    public class FrameTimer
    {
        private IEnumerator _routine;
        private bool        _isRunning;

        public FrameTimer(int frames, Action callback)
        {
            Start(frames, callback);
        }

        public void Start(int frames, Action callback)
        {
            // A second Start while a wait is pending is ignored, so the first count and callback
            // are kept.
            if (!_isRunning)
            {
                _isRunning = true;
                _routine = WaitForFrames(frames, callback);
                CoroutineScheduler.Instance.RunCoroutine(_routine);
            }
        }

        private IEnumerator WaitForFrames(int frames, Action callback)
        {
            // With frames = 3 the loop yields three times, and the callback runs on the next step;
            // zero or negative counts skip the loop.
            while (frames > 0)
            {
                frames--;
                yield return 0;
            }

            if (_isRunning)
            {
                // State is cleared before the callback, so the callback can call Start again on
                // this timer.
                _isRunning = false;
                _routine = null;
                callback();
            }
        }

        public void Stop()
        {
            if (_isRunning)
            {
                _isRunning = false;
                CoroutineScheduler.Instance.StopCoroutine(_routine);
                _routine = null;
            }
        }
    }
}
