using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.Facebook
{
    /// <summary>
    /// Signing in: the other half of the partial FacebookModel.
    /// </summary>
    public partial class FacebookModel
    {
        /// <summary>
        /// Steps run in order: the SDK is initialized, the player logs in, the application
        /// restarts (merged accounts) or refreshes its bonuses, then the level is refreshed.
        /// </summary>
        public IPromise AutomaticSignIn()
        {
            var promise = new Promise();
            new PromiseChain()
                .Next(() => Initialized)
                .Next(FacebookLogin)
                .Next(Reinit)
                .Next(RefreshData)
                .Fail(promise.ReportFail)
                .Then(promise.Dispatch);
            return promise;
        }

        /// <summary>
        /// A merged account needs a full application startup; otherwise refreshing the bonus
        /// status is enough.
        /// </summary>
        private IPromise Reinit()
        {
            var promise = new Promise();
            if (_haveAccountsBeenMerged)
            {
                Startup().Then(promise.Dispatch).Fail(promise.ReportFail);
            }
            else
            {
                RefreshBonusStatus().Then(status => promise.Dispatch()).Fail(promise.ReportFail);
            }

            return promise;
        }
    }
}
