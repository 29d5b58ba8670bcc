/*
 * Combines weighted sub-processes into one outcome and one progress value. Callers Add processes
 * and then call Init. From then on, each completion marks its process Done and rechecks, and
 * OutCome is dispatched once every process in the list is Done. Completions before Init are
 * recorded but only counted when Init runs, so an empty group dispatches at Init. A failure of any
 * process is forwarded to OutCome.
 */
using System.Collections.Generic;
using DG.Tweening;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities;
using SelneTia.Framework.Utilities.CoroutineScheduler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class ProcessGroup
    {
        private readonly List<IProcess> _processList = new List<IProcess>();
        private bool _initialized;
        private float _totalWeight;
        /// <summary>
        /// Float copy of the list size, refreshed on each add.
        /// </summary>
        private float _processCount;
        public readonly IPromise OutCome = new Promise();

        public ProcessGroup()
        {
        }

        /// <summary>
        /// Sums each process's weighted progress and divides by the total weight, then clamps to
        /// 0..1. With weights 1 and 3, where only the first is Done and the other is at progress 0,
        /// this gives 1/4 = 0.25.
        /// </summary>
        public float Progress
        {
            get
            {
                double weightedSum = 0;
                for (int i = 0; i < _processList.Count; i++)
                {
                    weightedSum += _processList[i].WeightedProgress;
                }

                double total = weightedSum/_totalWeight;
                float result = Mathf.Clamp01((float) total);
                return result;
            }
        }

        public float ProcessCount
        {
            get { return _processCount; }
        }

        /// <summary>
        /// The completion callback is registered before the process is returned, so resolving its
        /// OutCome is all a caller needs to do.
        /// </summary>
        public Process Add(float weight = 1)
        {
            Process process = new Process(weight);
            process.OutCome.Then(() => ProcessComplete(process));
            FinalizeAdd(process);
            return process;
        }

        public Process<T> Add<T>(float weight = 1)
        {
            Process<T> process = new Process<T>(weight);
            FinalizeAdd(process);
            process.OutCome.Then(data => ProcessComplete(process));
            return process;
        }

        /// <summary>
        /// Adds the process to the list and the total weight, and links its failure to the group
        /// outcome; there is no removal, so the weight total only grows.
        /// </summary>
        private void FinalizeAdd(IProcess process)
        {
            _processList.Add(process);
            _totalWeight += process.Weight;
            _processCount = _processList.Count;

            process.BasePromise.Fail(OutCome.ReportFail);
            process.BasePromise.Fail(ex=> OutCome.ReportFail(ex));
        }

        /// <summary>
        /// Must follow the last Add, because the check here can dispatch right away when everything
        /// has already finished.
        /// </summary>
        public void Init()
        {
            _initialized = true;
            CheckGlobalSuccess();
        }

        private void ProcessComplete(IProcess process)
        {
            process.State = ProcessState.Done;
            CheckGlobalSuccess();
        }

        /// <summary>
        /// Counts Done processes and dispatches only when the count equals the list size; before
        /// Init it does nothing.
        /// </summary>
        private void CheckGlobalSuccess()
        {
            if (!_initialized)
            {
                return;
            }


            int counter = 0;
            for (int i = 0; i < _processList.Count; i++)
            {
                if (_processList[i].State == ProcessState.Done)
                {
                    counter++;
                }
            }

            if (counter == _processList.Count)
            {
                OutCome.Dispatch();
            }


        }


        public enum ProcessState
        {
            InPending = 0,
            Done = 1,
            Failed = 2
        }

        /// <summary>
        /// Weight is fixed at construction. WeightedProgress gives the full weight once Done, and
        /// otherwise the private progress, which starts at 0, times the weight.
        /// </summary>
        public abstract class BaseProcess : IProcess
        {
            private ProcessState _state;
            private readonly float _weight;
            private float _progress;

            protected BaseProcess(float weight = 1)
            {
                _weight = weight;
            }

            public float WeightedProgress
            {
                get { return (_state == ProcessState.Done ? 1f : _progress)*_weight; }
            }

            public ProcessState State
            {
                get { return _state; }
                set { _state = value; }
            }

            public float Weight
            {
                get { return _weight; }
            }
            public abstract IBasePromise BasePromise { get; }
        }

        /// <summary>
        /// Process and Process&lt;T&gt; differ only in their promise type; BasePromise exposes the
        /// same promise untyped, so the group can attach failure handling to either.
        /// </summary>
        public sealed class Process : BaseProcess
        {
            private readonly Promise _outcome = new Promise();

            public Process(float weight) : base(weight)
            {
            }

            public Promise OutCome
            {
                get { return _outcome; }
            }

            public override IBasePromise BasePromise
            {
                get { return _outcome; }
            }
        }

        public sealed class Process<T> : BaseProcess
        {
            private readonly IPromise<T> _outcome = new Promise<T>();

            public Process(float weight) : base(weight)
            {
            }

            public IPromise<T> OutCome
            {
                get { return _outcome; }
            }

            public override IBasePromise BasePromise
            {
                get { return _outcome; }
            }
        }

        /// <summary>
        /// Lets the group store and total both process kinds the same way.
        /// </summary>
        interface IProcess
        {
            float Weight { get; }
            float WeightedProgress { get; }
            ProcessState State { get; set; }
            IBasePromise BasePromise { get;  }
        }
    }
}
