using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Jobs
{
    /// <summary>
    /// Runs coroutines and main-thread actions for the classes of CoreTech that are no
    /// MonoBehaviours. One component on the CoreTech holder object, reached through Instance.
    /// Submitted actions run from the next Update; GameClock ticks once a frame
    /// with the frame time in seconds.
    /// </summary>
    public class Scheduler : MonoBehaviour, IScheduler, Utility.IScheduler
    {
        private static Scheduler _instance;
        private static Thread _mainThread;

        /// <summary>
        /// Filled from any thread, emptied on the main thread, so it is only touched under its lock.
        /// </summary>
        private readonly Queue<Action> _actions = new Queue<Action>();

        public event Action<float> GameClock;

        /// <summary>
        /// When set, every coroutine submitted is logged. Actions are not: log targets hand their
        /// lines on through actions.
        /// </summary>
        public static bool VerboseLog { get; set; }

        /// <summary>
        /// The first caller's thread is taken as the main thread. A holder destroyed with its scene
        /// is made anew on the next read.
        /// </summary>
        public static Scheduler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _mainThread = Thread.CurrentThread;
                    _instance = CoreTechSingleton.GetMonoBehaviourSingletonObject<Scheduler>();
                }
                return _instance;
            }
        }

        public bool IsMainThread
        {
            get { return Thread.CurrentThread == _mainThread; }
        }

        /// <summary>
        /// Off the main thread the coroutine is started from the next Update.
        /// </summary>
        public void SubmitCoroutine(IEnumerator coroutine)
        {
            if (VerboseLog)
            {
                Log.Debug(this, "Coroutine submitted: {0}", coroutine);
            }
            if (IsMainThread)
            {
                StartCoroutine(coroutine);
            }
            else
            {
                SubmitAction(() => StartCoroutine(coroutine));
            }
        }

        /// <summary>
        /// The promise is dispatched once every coroutine of the batch has finished.
        /// </summary>
        public IPromise SubmitCoroutines(IEnumerable<IEnumerator> batch)
        {
            var outcome = new CoroutineBatch();
            outcome.Begin();
            foreach (var coroutine in batch)
            {
                outcome.Add();
                SubmitCoroutine(RunAndRelease(coroutine, outcome));
            }
            outcome.End();
            return outcome;
        }

        /// <summary>
        /// The action runs from the next Update, whatever thread submits it.
        /// </summary>
        public void SubmitAction(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        private static IEnumerator RunAndRelease(IEnumerator coroutine, CoroutineBatch batch)
        {
            yield return coroutine;
            batch.Release();
        }

        private void Awake()
        {
            _mainThread = Thread.CurrentThread;
        }

        private void Update()
        {
            if (GameClock != null)
            {
                GameClock(UnityEngine.Time.deltaTime);
            }

            while (true)
            {
                Action action;
                lock (_actions)
                {
                    if (_actions.Count == 0)
                    {
                        break;
                    }
                    action = _actions.Dequeue();
                }
                // One failing action must not keep the rest of the queue from running.
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
    }
}
