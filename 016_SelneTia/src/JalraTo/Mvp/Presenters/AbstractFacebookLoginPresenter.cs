/*
 * Runs the Facebook sign-in flow for a login screen and leaves the outcome to subclass hooks. On
 * success it syncs the wallet's displayed balance, clears and reloads the missions, and then calls
 * HandleSignedInToFacebook. On failure it records the exception, logs out of Facebook and routes
 * the error by type. It then raises OnLoginCancelled. The finally handler is wrapped with Lambda,
 * and OnDestroy calls InvalidateLambdas.
 */
using JalraTo.Mvp.Models.Bonus;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.User;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.Framework.Mvp.Models.Errors;
using System;
using SelneTia.Cashman.Models.Missions;
using SelneTia.Framework.Mvp.Models.Wallet;
using UnityEngine;
using CashmanEventLogger = SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;

namespace JalraTo.Mvp.Presenters
{
    public abstract class AbstractFacebookLoginPresenter : PresenterBehaviour
    {
        /// <summary>
        /// Raised after any sign-in failure, not only when the user cancels.
        /// </summary>
        public event Action OnLoginCancelled;

        /// <summary>
        /// HTTP status 422 (Unprocessable Entity); it is handled as a merge error together with
        /// Atlas errors.
        /// </summary>
        protected const long UnprocessableEntitityResponseCode = 422;

        #region User Functions

        public void LoginToFacebook()
        {
            // The flow state is set to true here, but nothing in this class sets it back.
            ApplicationFlowModel.SetFacebookFlowState(true);
            AnalyticsModel.LogFBConnectClicked();

            FacebookModel.AutomaticSignIn()
                .Then(OnSignedInToFacebookSuccess)
                .Fail(OnSignedInToFacebookFail)
                .Finally(Lambda(HandleFacebookFinally));
        }

        #endregion

        #region Private Functions

        protected ICashmanFacebookModel FacebookModel { get { return Locator.Get<ICashmanFacebookModel>(); } }

        protected ICashmanBonusModel BonusModel { get { return Locator.Get<ICashmanBonusModel>(); } }

        protected ICashmanUserModel UserModel { get { return Locator.Get<ICashmanUserModel>(); } }

        private ICashmanMissionsModel MissionsModel { get { return Locator.Get<ICashmanMissionsModel>(); } }
        private IWalletModel WalletModel { get { return Locator.Get<IWalletModel>(); } }

        protected abstract void HandleSignedInToFacebook();

        protected abstract void HandleFacebookFinally();

        protected abstract void HandleFacebookException(FacebookException facebookException);

        /// <summary>
        /// True only for an HttpException whose response status is 422; any other exception type
        /// gives false.
        /// </summary>
        protected bool IsUprocessableEntityError(Exception error)
        {
            if (error is HttpException)
            {
                var httpException = (HttpException)error;

                if (httpException.Response.HttpStatus == UnprocessableEntitityResponseCode)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnSignedInToFacebookSuccess()
        {
            // When signing into facebook we might have changed the balance
            WalletModel.SynchronizeDisplayBalance();
            
            // When signing in facebook, quests are cleaned and regenerated, so we need to update the model with fresh data.
            MissionsModel.CleanCache();
            // The handler is attached with Finally, so HandleSignedInToFacebook runs after the
            // mission update whether that update succeeds or fails.
            MissionsModel.UpdateOnce()
             .Finally(HandleSignedInToFacebook);
        }

        private void OnSignedInToFacebookFail(Exception ex)
        {
            HandleFacebookError(ex);
            // The cancel event is raised after the error has been handled, including any error
            // shown through ThrowError.
            OnLoginCancelled.Call();
        }

        private void HandleFacebookError(Exception error)
        {
            EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.SignIntoFacebookFail, error);
            // Logs out before the error is routed, so a failed attempt does not leave a partial
            // session.
            FacebookModel.Logout();

            Log.Info(this, "Facebook failed to sign in: " + error + " error type: " + error.GetType().Name);

            // Facebook errors go to the subclass; Atlas errors and 422 responses show the merge
            // error; any other error shows the generic error. Both ThrowError calls attach
            // HandleSignInError as the error's callback.
            if (error is FacebookException)
            {
                var facebookEx = error as FacebookException;
                Log.Info(this, "Facebook Exception: " + facebookEx);
                Log.Info(this, "Facebook was cancelled: " + facebookEx.WasCancelled);
                HandleFacebookException(facebookEx);
            }
            else if (error is AtlasException || IsUprocessableEntityError(error))
            {
                ThrowError(Error.FacebookMerge.WithCallBack(HandleSignInError), true);
            }
            else
            {
                ThrowError(Error.GenericError.WithCallBack(HandleSignInError), true);
            }
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to react when the sign-in error's
        /// callback runs.
        /// </summary>
        protected virtual void HandleSignInError()
        {
        }

        void OnDestroy()
        {
            InvalidateLambdas();
        }
        #endregion
    }
}
