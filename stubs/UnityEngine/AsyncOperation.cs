// Stand-in for UnityEngine.AsyncOperation and UnityEngine.ResourceRequest (Unity engine): work finishing over frames; a coroutine yielding one resumes when it is done.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        private Action<AsyncOperation> _completed;

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress
        {
            // Jumps from 0 to 1 when Complete runs, where Unity reports the fractions in between.
            get { return _isDone ? 1f : 0f; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_isDone)
                {
                    value(this);
                }
                else
                {
                    _completed += value;
                }
            }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            if (_isDone)
            {
                return;
            }
            _isDone = true;
            Action<AsyncOperation> handler = _completed;
            _completed = null;
            if (handler != null)
            {
                handler(this);
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object _asset;

        public Object asset
        {
            get { return _asset; }
        }
    }
}
