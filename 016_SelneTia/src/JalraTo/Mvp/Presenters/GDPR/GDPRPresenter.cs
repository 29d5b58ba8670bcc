/*
 * Drives the consent step of the state machine: entering the state asks the GDPR model for
 * consent, passing PresentUserConsentMessage as the callback. That callback stores the message
 * text, raises OnConsentMessageUpdated and returns a fresh promise, which UserRequestedGDPRUrl
 * later dispatches. When the request succeeds, or has failed MaxRetries times, it clears the
 * DownloadsPermitted scheduler flag. It then moves to the 3D lobby loader if the user is logged in
 * to Facebook or a pending CRM targets an allocated item, otherwise to login. A failure before the
 * limit sends the request again.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.CashmanAbTest;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.JalraTo.Mvp.Presenters.GDPR
{
    public class GDPRPresenter : PresenterBehaviour, IEnterStateHandler
    {
        public event Action<string> OnConsentMessageUpdated;
        /// <summary>
        /// Counts requests, not retries. With 2, the first failure sends one more request, and the
        /// second failure stops retrying and continues down the success path.
        /// </summary>
        private const int MaxRetries = 2;

        private int _currentAttempts;
        private string _consentMessage;

        private IPromise _userRequestedGDPROutcome;

        public string ConsentMessage
        {
            get { return _consentMessage; }
        }

        private bool IsHandlingPendingCrm
        {

            // Players with a pending CRM whose target action is an allocated-item action skip
            // social login, just as logged-in Facebook users do.
            get { return CrmModel.HasPendingCrm && CrmModel.Crm.Value.TargetAction.Is<ILiveOpsAllocatedItemTargetAction>(); }
        }

        private IGDPRModel GDPRModel
        {
            get { return Locator.Get<IGDPRModel>(); }
        }

        private ICashmanAbTestModel CashmanAbTestModel
        {
            get { return Locator.Get<ICashmanAbTestModel>(); }
        }

        private ICashmanFacebookModel FacebookModel
        {
            get { return Locator.Get<ICashmanFacebookModel>(); }
        }

        private ICashmanCrmModel CrmModel
        {
            get { return Locator.Get<ICashmanCrmModel>(); }
        }

        public void OnEnterState()
        {
            RequestConsent();
        }

        private void RequestConsent()
        {
            // Incremented before the request, so the error handler compares a count that already
            // includes this attempt.
            _currentAttempts++;

            GDPRModel.RequestConsent(PresentUserConsentMessage)
                .Then(OnConsentRequestSuccess)
                .Fail(OnConsentRequestError);
        }

        private void OnConsentRequestSuccess()
        {
            // LobbyPresenter sets this flag again once its enter-state actions finish.
            AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            if (FacebookModel.IsLoggedIn || IsHandlingPendingCrm)
            {
                ContinueToLobby();
            }
            else
            {
                ContinueToSocialLogin();
            }
        }

        private void OnConsentRequestError(Exception exception)
        {
            Log.Warn(this, "Recieved Exception during GDPR Consent Reqeuest {0}. Ex: {1}, {2}", _currentAttempts, exception.GetType(), exception.Message);

            if (_currentAttempts >= MaxRetries)
            {
                // After the last allowed attempt fails, the flow goes on as if consent succeeded
                // instead of staying in this state.
                OnConsentRequestSuccess();
                return;
            }

            RequestConsent();
        }

        private IPromise PresentUserConsentMessage(string consentMessage)
        {
            // A new promise is created on each call, so UserRequestedGDPRUrl dispatches the one
            // from the most recent message.
            _userRequestedGDPROutcome = new Promise();

            _consentMessage = consentMessage;
            OnConsentMessageUpdated.Call(_consentMessage);

            return _userRequestedGDPROutcome;
        }

        public void UserRequestedGDPRUrl()
        {
            // Rejects a click that is reported before any consent message has been presented.
            if (_userRequestedGDPROutcome == null)
            {
                throw new InvalidOperationException("Callback for user clicking 'GDPR show me' occured before promise created!");
            }

            _userRequestedGDPROutcome.Dispatch();
        }

        protected virtual void ContinueToSocialLogin()
        {
            Dispatch(StateMachineEvents.Triggers.ToLogin);
        }

        protected virtual void ContinueToLobby()
        {
            Dispatch(StateMachineEvents.Triggers.To3DLobbyLoader);
        }
    }
}
