/*
 * Combines several promises into one Outcome. Callers add all promises first and then call Init,
 * which subscribes to each one. Outcome resolves after every promise has resolved and fails on any
 * failure. Its progress is the average of each promise's last reported progress. A promise added
 * after Init is not subscribed, but it still counts toward the resolved check and the divisor.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using System.Linq;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
	/// <summary>
	/// List of IPromises<T>.
	/// </summary>
    public class PromiseGroup<T>
    {
        /// <summary>
        /// The count is kept as a float so the progress average is not integer division.
        /// </summary>
        private float _bundleNumberFloat;

        private List<IPromise<T>> _promiseList = new List<IPromise<T>>();
        private List<float> _progressList = new List<float>();

        /// <summary>
        /// PromiseOutcome.
        /// </summary>
        public IPromise<PromiseGroup<T>> Outcome = new Promise<PromiseGroup<T>>();

        /// <summary>
        /// Empty ctor.
        /// </summary>
        public PromiseGroup()
        {
        }

        /// <summary>
        /// Adds a promise with its own progress slot; the progress divisor follows the number of
        /// promises.
        /// </summary>
        public void Add(IPromise<T> promise)
        {
            _promiseList.Add(promise);
            _progressList.Add(0f);
            _bundleNumberFloat = _promiseList.Count;
        }

		/// <summary>
		/// Synhro get all element Datas from IPromises<T> List.
		/// </summary>
		/// <returns>List<T>.</returns>
        public List<T> GetDatas()
        {
            List<T> result = new List<T>();
            for (int i = 0; i < _promiseList.Count; i++)
            {
                // Only promises that have already resolved are read. Pending and failed ones add
                // nothing.
                if (_promiseList[i].State == BasePromise.PromiseState.Resolved)
                {
                    _promiseList[i].Then(obj => result.Add(obj));
                }
            }
            return result;
        }

		/// <summary>
		/// Get all Promises list.
		/// </summary>
		/// <value>List<IPromise<T>>.</value>
        public List<IPromise<T>> Promises
        {
            // A copy is returned, so callers cannot change the group's own list.
            get { return new List<IPromise<T>>(_promiseList); }
        }

        public void Init()
        {
            for (int i = 0; i < _promiseList.Count; i++)
            {
                // A for loop shares one variable across iterations, so each closure needs its own
                // copy of the index.
                int currentNum = i;

                var promise = _promiseList[i];

                promise
                .Then(element =>
                {
                    // Every resolution rechecks the whole list, so whichever promise resolves last
                    // dispatches Outcome. An empty group subscribes nothing and never dispatches.
                    bool isComplete = _promiseList.TrueForAll(p => p.State == BasePromise.PromiseState.Resolved);

                    if (isComplete)
                    {
                        Outcome.Dispatch(this);
                    }
                })
                .Fail(ex =>
                {
                    Outcome.ReportFail(ex);
                })
                .Progress(progress =>
                {
                    _progressList[currentNum] = progress;
                    // Example: four promises reporting 1, 0.5, 0 and 0 sum to 1.5, and 1.5 / 4
                    // gives Outcome progress 0.375.
                    Outcome.ReportProgress(_progressList.Sum() / _bundleNumberFloat);
                });
            }
        }
    }
}
