namespace SelneTia.CyleBex.Core.Promises
{
    using System;

    /// <summary>
    /// What every promise offers whatever the number of values it resolves with: its state, the
    /// failure, progress and finally listeners, and the calls that fail, abort or report progress.
    /// </summary>
    public interface IBasePromise
    {
        BasePromise.PromiseState State { get; }

        /// <summary>
        /// True while the promise is pending, so Abort still has an effect.
        /// </summary>
        bool CanBeAborted { get; }

        IBasePromise Fail(Action<Exception> callback);

        IBasePromise Progress(Action<float> callback);

        IBasePromise Finally(Action callback);

        void ReportFail(Exception exception);

        void ReportProgress(float progress);

        void Abort();

        void RemoveAllListeners();
    }
}
