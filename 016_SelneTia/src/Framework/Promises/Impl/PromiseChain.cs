/*
 * Runs a queue of promise factories one after another and dispatches only after the last one
 * completes. Chain queues a factory, or skips it when the condition is false, and returns the
 * chain for fluent calls. Do, allowed once, starts the run. Each factory is invoked only when the
 * previous promise reports Then, so the work starts lazily and in order, while failure and
 * progress are reported on this chain. The public Dispatch is hidden with new, so completing early
 * through a PromiseChain reference reports a failure instead.
 */
using SelneTia.CyleBex.Core.Promises;
using System.Collections.Generic;
using System;
 
namespace SelneTia.Framework.Promises.Impl
{
    [Serializable] public class PromiseChainDispatchedException : Exception
    {
        public PromiseChainDispatchedException () :
            base ("Dispatch should not be called")
        {
            // NO-OP
        }
    }
 
    [Serializable] public class DoPromiseChainException : Exception
    {
        public DoPromiseChainException () :
            base ("Do was called more than once")
        {
            // NO-OP
        }
    }
 
    public class PromiseChain : DisposablePromise, IPromiseChain
    {
        #region Constructors
        public PromiseChain ()
        {
            // NO-OP
        }
        #endregion
 
        #region Properties
        private List < System.Func <IPromise> > _promises = new List < System.Func <IPromise> > ();
        private bool _hasFired;
        #endregion
 
        #region IPromiseChain Interface
        public IPromiseChain Chain (System.Func <IPromise> promise)
        {
            return Chain (promise, true);
        }
 
        public IPromiseChain Chain (System.Func <IPromise> promise, bool condition)
        {
            if (condition)
            {
                _promises.Add (promise);
            }
 
            return this;
        }
 
        public IPromise Do ()
        {
            if (!_hasFired)
            {
                _hasFired = true;
                ProcessPromises ();
            }
            else
            {
                // A second Do throws rather than restarting, because the first run has already
                // consumed the queue.
                throw new DoPromiseChainException ();
            }
 
            return this;
        }
 
        private void ProcessPromises ()
        {
            // With nothing queued, base.Dispatch is reached inside the Do call itself, so an empty
            // chain completes straight away.
            if (_promises.Count > 0)
            {
                var func = _promises [0];
                // Each factory is removed before it is invoked, so it runs at most once. With
                // three factories queued, the third ProcessPromises call runs the last one and the
                // fourth call dispatches.
                _promises.RemoveAt (0);
                var promise = func ();
                promise.
                    Then (ProcessPromises).
                    Fail (ReportFail).
                    Progress (ReportProgress);
            }
            else
            {
                // The call goes to base.Dispatch because this class's own Dispatch reports a
                // failure.
                base.Dispatch ();
            }
        }
        
        public new void Dispatch ()
        {
            ReportFail (new PromiseChainDispatchedException ());
        }
        #endregion
 
        #region IDisposablePromise Interface
        public override void Dispose ()
        {
            // Queued factories that have not started yet are dropped and never invoked.
            _promises.Clear ();
            base.Dispose ();
        }
        #endregion
    }
}
