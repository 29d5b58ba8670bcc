/*
 * Turns a one-argument IPromise into a disposable promise without arguments. Progress and failure
 * from the source are passed straight through.
 */
using SelneTia.CyleBex.Core.Promises;
 
namespace SelneTia.Framework.Promises.Impl
{
    public class PromiseWrapper< T > : DisposablePromise, IPromiseWrapper< T >
    {
        #region Constructors
        public PromiseWrapper (IPromise < T > promise)
        {
            Wrap (promise);
        }
        #endregion
 
        #region IPromiseWrapper Interface
        public IDisposablePromise Wrap (IPromise < T > promise)
        {
            promise.Then (ReportComplete).
                    Progress (ReportProgress).
                    Fail (ReportFail);

            return this;
        }
        #endregion
 
        #region Methods
        /// <summary>
        /// The completion value is dropped, so subscribers learn only that the source finished.
        /// </summary>
        private void ReportComplete (T t)
        {
            Dispatch ();
        }
        #endregion
    }
}
