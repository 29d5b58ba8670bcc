/*
 * Turns a set of untyped promises into one Outcome that resolves when all are resolved, fails when
 * any fails and reports weighted progress. Promises are added first, and Init then attaches the
 * resolve, fail and progress handlers. Abort strips listeners from every promise and from Outcome.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class PromiseGroup
    {

        /// <summary>
        /// The three lists are parallel and share one index, with one entry added per Add.
        /// </summary>
        private readonly List<IPromise> _promiseList= new List<IPromise>();
        private readonly List<float> _progressList = new List<float>();
        private readonly List<double> _weightList = new List<double>();


        private double _totalWeight;

        public readonly IPromise Outcome = new Promise();

        public PromiseGroup()
        {
        }

        public int Count
        {
            get { return _promiseList.Count; }
        }

        public void Add(IPromise element, double weight = 1)
        {
            _promiseList.Add(element);
            _progressList.Add(0);
            _weightList.Add(weight);
            _totalWeight += weight;
            element.Fail(Outcome.ReportFail);
        }

        /// <summary>
        /// Weighted mean of the last reported values: weights 1 and 3 at progress 1 and 0.5 give (1
        /// + 1.5) / 4 = 0.625, clamped to 0..1.
        /// </summary>
        private float Progress
        {
            get
            {
                double sum = 0;
                for (int i = 0; i < _progressList.Count; i++)
                {
                    sum += _progressList[i]*_weightList[i];
                }

                double promiseProgress = Convert.ToDouble(sum /_totalWeight);
                float result = Mathf.Clamp01((float)promiseProgress);
                return result;
            }
        }

        public void Init()
        {
            for (var i = 0; i < _promiseList.Count; i++)
            {
                var promise = _promiseList[i];
                promise
                  .Then(EvaluateAllPromisesComplete)
                .Fail(Outcome.ReportFail)
                .Progress(ReportProgressFunctor(i));
            }
        }

        /// <summary>
        /// Passing the index into a method gives each callback its own copy; a lambda over the
        /// for-loop variable would see its final value.
        /// </summary>
        private Action<float> ReportProgressFunctor(int promiseIndex)
        {
            return progress =>
            {
                _progressList[promiseIndex] = progress;
                Outcome.ReportProgress(Progress);
            };
        }

        /// <summary>
        /// Runs on each resolution and dispatches only once the last one leaves every promise
        /// Resolved.
        /// </summary>
        private void EvaluateAllPromisesComplete()
        {
            bool allVerified = _promiseList.TrueForAll(p=>p.State == BasePromise.PromiseState.Resolved);
            if (allVerified)
            {
                Outcome.Dispatch();
            }
        }

        /// <summary>
        /// Removes listeners from every promise and from Outcome, and calls Abort only on those
        /// already in the Rejected state.
        /// </summary>
        public void Abort()
        {
            foreach (var promise in _promiseList)
            {
                promise.RemoveAllListeners();
                if (promise.State == BasePromise.PromiseState.Rejected)
                {
                    promise.Abort();
                }
            }
            
            if (Outcome != null)
            {
                Outcome.RemoveAllListeners();
                if (Outcome.State == BasePromise.PromiseState.Rejected)
                {
                    Outcome.Abort();
                }
            }
            
        }
    }
}
