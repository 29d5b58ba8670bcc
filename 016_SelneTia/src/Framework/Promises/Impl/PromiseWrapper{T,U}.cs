/*
 * Turns a two-argument IPromise into a disposable promise without arguments. Progress and failure
 * from the source are passed straight through.
 */
using SelneTia.CyleBex.Core.Promises;
 
namespace SelneTia.Framework.Promises.Impl
{
    public class PromiseWrapper< T, U > : DisposablePromise, IPromiseWrapper < T, U >
    {
        #region Constructors
        public PromiseWrapper (IPromise < T, U > promise)
        {
            Wrap (promise);
        }
        #endregion
 
        #region IPromiseWrapper Interface
        public IDisposablePromise Wrap (IPromise < T, U > promise)
        {
            promise.Then (ReportComplete).
                    Progress (ReportProgress).
                    Fail (ReportFail);

            return this;
        }
        #endregion
 
        #region Methods
        /// <summary>
        /// Both completion values are dropped, so subscribers learn only that the source finished.
        /// </summary>
        private void ReportComplete (T t, U u)
        {
            Dispatch ();
        }
        #endregion
    }
}
