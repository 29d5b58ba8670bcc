using System;
using System.Collections;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Utilities
{
    using Scheduler = CoroutineScheduler.CoroutineScheduler;

    /// <summary>
    /// Runs an action once after a delay, on the coroutine scheduler, unless it is removed first.
    /// The action itself is the key: adding it again restarts its wait.
    /// </summary>
    public static class TimeoutUtil
    {
        private static readonly Dictionary<Action, IEnumerator> _timeouts = new Dictionary<Action, IEnumerator>();

        public static void AddTimeout(Action action, float seconds)
        {
            RemoveTimeout(action);
            _timeouts[action] = Scheduler.Instance.RunCoroutine(Scheduler.ExecuteAfterSeconds(seconds, () =>
            {
                _timeouts.Remove(action);
                action();
            }));
        }

        public static void RemoveTimeout(Action action)
        {
            IEnumerator routine;
            if (action != null && _timeouts.TryGetValue(action, out routine))
            {
                _timeouts.Remove(action);
                Scheduler.Instance.StopCoroutine(routine, Scheduler.CoroutineGroupType.DefaultGroup);
            }
        }
    }
}
