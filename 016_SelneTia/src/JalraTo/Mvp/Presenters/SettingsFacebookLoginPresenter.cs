/*
 * Runs a Facebook sign-in when its state is entered and routes the result. Success leads to the
 * blocked-user screen, the connect-bonus popup, or game or lobby. A cancelled sign-in continues
 * quietly, while other Facebook or server errors raise an error whose callback continues to game
 * or lobby. The application's Facebook flow state is set on entry and cleared in the Finally step
 * only when the connect bonus is available.
 */
using System;
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Facebook;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    #region ILoginEnter
    public class SettingsFacebookLoginPresenter : PresenterBehaviour, IEnterStateHandler
    {
        private FacebookModel FacebookModel => Locator.Get<FacebookModel>();
        private BonusModel BonusModel => Locator.Get<BonusModel>();
        private GameModel GameModel => Locator.Get<GameModel>();
        private UserModel UserModel => Locator.Get<UserModel>();

        public void OnEnterState()
        {
            Log.Info(this, "User Awake, called FacebookModel.SignIn");
            ApplicationFlowModel.SetFacebookFlowState(true);
            // Callbacks are wrapped with Lambda, which pairs with the InvalidateLambdas call in
            // OnDestroy.
            FacebookModel.SignIn()
                .Then(Lambda( HandleSignedInToFacebook))
                .Fail(this.Lambda<Exception>(HandleFacebookError))
                .Finally(Lambda(HandleFacebookFinally));
        }

        private void OnDestroy()
        {
            InvalidateLambdas();
        }

        protected void HandleSignedInToFacebook()
        {
            Log.Info(this, "HandleSignedInToFacebook");
            if(UserModel.AccountStatus.Blocked)
            {
                Log.Info(this, "User Blocked");
                Dispatch(StateMachineEvents.Triggers.ToUserBlocked);
                // Returning here skips both the bonus check and RefreshMeData.
                return;
            }

            Log.Debug(this, "Facebook Bonus Available: " + BonusModel.IsFacebookConnectBonusAvailable);
            if (BonusModel.IsFacebookConnectBonusAvailable)
            {
                Dispatch(StateMachineEvents.Triggers.OpenFacebookConnectBonusPopup);
            }
            else
            {
                ContinueToNextState();
            }
            // Runs after the dispatch has been issued, in both the popup and the continue case.
            FacebookModel.RefreshMeData();
        }

        protected void HandleFacebookError(Exception error)
        {
            // LogOut is called for every error, before the exception type is checked.
            FacebookModel.LogOut();
            Log.Info(this, "Facebook failed to sign in: " + error.Message);
            // A cancelled Facebook sign-in continues without an error. An exception that is
            // neither FacebookException nor AtlasException is only logged, and no state change is
            // dispatched for it.
            if (error is FacebookException)
            {
                var facebookException = error as FacebookException;
                Log.Info(this, "Facebook Exception: " + facebookException);
                if (facebookException.WasCancelled)
                {
                    ContinueToNextState();
                }
                else
                {
                    ThrowError(SelneTia.Framework.Mvp.Models.Errors.Error.FacebookLogin.WithCallBack(ContinueToNextState));
                }
            }
            else if (error is AtlasException)
            {
                ThrowError(SelneTia.Framework.Mvp.Models.Errors.Error.FacebookMerge.WithCallBack(ContinueToNextState));
            }
        }

        protected void HandleFacebookFinally()
        {
            // When no bonus is available, the flow state set to true in OnEnterState stays true
            // after this step.
            if (BonusModel.IsFacebookConnectBonusAvailable)
            {
                ApplicationFlowModel.SetFacebookFlowState(false);
            }
        }

        private void ContinueToNextState()
        {
            if (GameModel.HasCurrentGame)
            {
                Dispatch(StateMachineEvents.Triggers.ToGame);
            }
            else
            {
                Dispatch(StateMachineEvents.Triggers.ToLobby);
            }
        }
    }
#endregion ILoginEnter
}
