/*
 * Adapts any IPromise into a disposable promise. When the source completes, this promise
 * dispatches, and when it fails, the failure is reported here. Wrap returns this for chaining.
 */
using SelneTia.CyleBex.Core.Promises;
 
namespace SelneTia.Framework.Promises.Impl
{
    public class PromiseWrapper : DisposablePromise, IPromiseWrapper
    {
        #region Constructors
        public PromiseWrapper (IPromise promise)
        {
            Wrap (promise);
        }
        #endregion
 
        #region IPromiseWrapper Interface
        public IDisposablePromise Wrap (IPromise promise)
        {
            promise.Then (ReportComplete).
                    Fail (ReportFail);

            return this;
        }
        #endregion
 
        #region Methods
        private void ReportComplete ()
        {
            Dispatch ();
        }
        #endregion
    }
}
