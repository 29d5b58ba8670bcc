/*
 * Typed variant of the promise group. Once all promises are resolved, Outcome resolves with a list
 * of every result in the order the promises were added; it fails on the first failure and reports
 * weighted progress. Each promise gets a PromiseGroupInfo holding its weight, tag and last
 * progress, read through the same index. Add promises first, then call Init to attach the
 * handlers.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class PromiseGroup<T>
    {

        private readonly List<IPromise<T>> _promiseList= new List<IPromise<T>>();

        private readonly List<PromiseGroupInfo> _infoList = new List<PromiseGroupInfo>();

        private double _totalWeight;

        /// <summary>
        /// Set once every promise is resolved and never reset, so the Init handlers dispatch
        /// Outcome at most once.
        /// </summary>
        private bool _allPromisesFulfilled;
        public readonly IPromise<List<T>> Outcome = new Promise<List<T>>();
		public string Name = string.Empty;

        public PromiseGroup()
        {
        }

        /// <summary>
        /// The weight adds to the total used by Progress, and the tag is kept in the info entry.
        /// </summary>
        public void Add(IPromise<T> element, double weight = 1, string tag = "")
        {
            _promiseList.Add(element);
            _infoList.Add(new PromiseGroupInfo(element, tag,weight));
            _totalWeight += weight;
            element.Fail(Outcome.ReportFail);
        }


        /// <summary>
        /// Reads values by attaching Then to each promise that is already Resolved, in list order;
        /// pending or rejected ones are left out of the list.
        /// </summary>
        public List<T> GetDatas()
        {
            List<T> result = new List<T>();
            for (int i = 0; i < _promiseList.Count; i++)
            {
                if (_promiseList[i].State == BasePromise.PromiseState.Resolved)
                {
                    _promiseList[i].Then(obj => result.Add(obj));    
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the group's own list.
        /// </summary>
        public List<IPromise<T>> Promises
        {
            get
            {
                return new List<IPromise<T>>(_promiseList);
            }
        }

        /// <summary>
        /// Same weighted mean as the untyped group: weights 2 and 1 at progress 0.5 and 1 give (1 +
        /// 1) / 3 ≈ 0.67.
        /// </summary>
        private float Progress
        {
            get
            {
                double sum = 0;
                for (int i = 0; i < _infoList.Count; i++)
                {
                    var info = _infoList[i];
                    sum += info.Progress*info.Weight;
                }

                double promiseProgress = Convert.ToDouble(sum /_totalWeight);
                float result = Mathf.Clamp01((float)promiseProgress);
                return result;
            }
        }

        private void CheckPromisesState()
        {
            int numberOfResolved = 0;

            for (int i = 0; i < _infoList.Count; i++)
            {
                PromiseGroupInfo info = _infoList[i];
                if (info.State == BasePromise.PromiseState.Resolved)
                {
                    numberOfResolved++;
                }
                else if (info.State == BasePromise.PromiseState.Rejected)
                {
                }
                else if (info.State == BasePromise.PromiseState.Pending)
                {
                }
            }
        }

        public void Init()
        {
            for (var i = 0; i < _promiseList.Count; i++)
            {
                // Copied per iteration because the progress closure runs later; capturing i would
                // make every callback use the loop's final value.
                var localIndex = i;
                var promise = _promiseList[i];
                promise.Then(element =>
                {
                    int numberOfNotCompleted = 0;
                    if (!_allPromisesFulfilled)
                    {
                        // Each resolution rechecks the whole list; the first time all are
                        // Resolved, GetDatas builds the result list.
                        _allPromisesFulfilled = _promiseList.TrueForAll(p=> p.State == BasePromise.PromiseState.Resolved);
                        if (_allPromisesFulfilled)
                        {
                            Outcome.Dispatch(GetDatas());
                        }
                    }
                })

                .Fail(ex => Outcome.ReportFail(ex))
                .Progress(progress =>
                {
                    _infoList[localIndex].Progress = progress;
                    Outcome.ReportProgress(Progress);
                }
                    );
            }
        }

        /// <summary>
        /// Reads State live from its promise, while Progress holds whatever the last progress
        /// callback stored.
        /// </summary>
        private class PromiseGroupInfo
        {
            public string Tag;
            public float Progress;
            public double Weight;

            private IBasePromise _promise;
            public BasePromise.PromiseState State
            {
                get { return _promise.State;  }
            }

            public PromiseGroupInfo(IBasePromise promise, string tag, double weight)
            {
                Tag = tag;
                Weight = weight;
                _promise = promise;
            }

        }
    }
}
