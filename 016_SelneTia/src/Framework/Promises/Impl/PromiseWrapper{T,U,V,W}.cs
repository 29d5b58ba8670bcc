/*
 * Turns a four-argument IPromise into a disposable promise without arguments. Progress and failure
 * from the source are passed straight through.
 */
using SelneTia.CyleBex.Core.Promises;
 
namespace SelneTia.Framework.Promises.Impl
{
    public class PromiseWrapper< T, U, V, W > : DisposablePromise, IPromiseWrapper < T, U, V, W >
    {
        #region Constructors
        public PromiseWrapper (IPromise < T, U, V, W > promise)
        {
            Wrap (promise);
        }
        #endregion
 
        #region IPromiseWrapper Interface
        public IDisposablePromise Wrap (IPromise < T, U, V, W > promise)
        {
            promise.Then (ReportComplete).
                    Progress (ReportProgress).
                    Fail (ReportFail);

            return this;
        }
        #endregion
 
        #region Methods
        /// <summary>
        /// The four completion values are dropped, so subscribers learn only that the source
        /// finished.
        /// </summary>
        private void ReportComplete (T t, U u, V v, W w)
        {
            Dispatch ();
        }
        #endregion
    }
}
