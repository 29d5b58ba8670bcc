/*
 * Runs a queue of promise-producing callbacks one after another. Each factory is called only when
 * the previous promise resolves. The chain ends in the complete callback, or on the first failure
 * or a stop in the fail callback. Fail and Progress must be set before Then, because Then starts
 * running at once; with an empty queue it completes before returning. The queue is used up as it
 * runs, so the steps of a chain instance run only once.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp
{
    public class PromiseChain
    {
        private Action          _completeCallback;
        private Action<float>   _progressCallback;
        private Action<Exception>    _failCallback;

        // Keep a collection of callbacks that returned promises to bind to
        private readonly List<Func<IPromise>> _callbacks = new List<Func<IPromise>>();

        // Helper for when we need to stop execution and dump everything
        private IBasePromise _currentPromise;

        public PromiseChain()
        {
        }

        public bool IsExecuting { get; private set; }

        public PromiseChain Next(Func<IPromise> value)
        {
            _callbacks.Add(value);
            return this;
        }

        public PromiseChain Next(Func<IPromise> value, bool addIfCondition)
        {
            // When the condition is false the factory is skipped and the chain stays fluent.
            return addIfCondition?Next(value):this;
        }

        public PromiseChain Fail(Action<Exception> value)
        {
            _failCallback = value;
            return this;
        }

        /// <summary>
        /// Progress values are reported per step, not for the whole chain.
        /// </summary>
        public PromiseChain Progress(Action<float> value)
        {
            _progressCallback = value;
            return this;
        }

        public void Then(Action value)
        {
            _completeCallback = value;
            IsExecuting = true;
            ProcessNext();
        }

        public void StopExecution()
        {
            // Throws when no step is pending, e.g. before Then or after completion.
            if(_currentPromise == null) throw new Exception("You are trying to stop a promise that is not executing, please check IsExecuting before calling.");
            // Listeners are detached first so the abandoned promise cannot move the chain on
            // later; the stop is then reported as a failure.
            _currentPromise.RemoveAllListeners();
            IsExecuting = false;
            ProcessFailure(new Exception("PromiseChain stopped before execution completed!"));
        }

        #region Helpers

        private void ProcessNext()
        {
            if (_callbacks.Count > 0)
            {
                // Process the next promise callback
                var next = _callbacks[0];
                // The step is removed before its factory runs, so a promise that resolves at once
                // re-enters ProcessNext and picks up the following step.
                _callbacks.RemoveAt(0);

                // An exception thrown by the factory propagates out of this method rather than
                // reaching the fail callback.
                var promise = next();
                _currentPromise = promise;
                ((IBasePromise)promise.Then(ProcessNext))
                    .Fail(ProcessFailure)
                    .Progress(ProcessProgress);
            }
            else
            {
                ProcessComplete();
            }
        }

        private void ProcessFailure(Exception ex)
        {
            _currentPromise = null;
            // Clearing the queue means no later step runs after a failure or stop.
            _callbacks.Clear();

            if (_failCallback != null)
            {
                _failCallback(ex);
            }

            IsExecuting = false;
        }

        private void ProcessProgress(float value)
        {
            if (_progressCallback != null)
            {
                _progressCallback(value);
            }
        }

        private void ProcessComplete()
        {
            _currentPromise = null;

            if (_completeCallback != null)
            {
                _completeCallback();
            }

            IsExecuting = false;
        }


        #endregion
    }
}
