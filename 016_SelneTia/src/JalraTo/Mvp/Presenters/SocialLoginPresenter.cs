/*
 * Runs the social sign-in screen's actions. A guest login goes straight to the 3D lobby loader,
 * while a Facebook login goes through the FacebookModel sign-in promise. On success, the user's
 * account status chooses between the blocked-user trigger and the lobby loader. On failure, the
 * session is logged out, the exception type decides which error is raised, and OnLoginCancelled
 * fires.
 */
using System;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility.Timer;
using SelneTia.Framework.Mvp.Models.Facebook;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.User;
using Error = SelneTia.Framework.Mvp.Models.Errors.Error;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class SocialLoginPresenter : PresenterBehaviour
    {
        private const string GameAccountAlreadyConnected = "Game account is already connected to a different social account for this device";

        public bool IsLoading { get; set; }
        public uint AwardAmount { get; set; }

        public event Action OnLoginCancelled;

        /// <summary>
        /// The models are looked up from the Locator on each access instead of being kept in
        /// fields.
        /// </summary>
        private FacebookModel FacebookModel { get { return Locator.Get<FacebookModel>(); } }
        private BonusModel BonusModel { get { return Locator.Get<BonusModel>(); } }
        private UserModel UserModel { get { return Locator.Get<UserModel>(); } }

        void OnDestroy()
        {
            // Paired with the Lambda wrappers that LoginToFacebook puts around its promise
            // callbacks.
            InvalidateLambdas();
        }

        public void LoginAsGuest()
        {
            Dispatch(StateMachineEvents.Triggers.To3DLobbyLoader);
        }
        
        public void LoginToFacebook()
        {
            // Set before SignIn and cleared in the Finally callback, so the flag spans the whole
            // sign-in attempt.
            ApplicationFlowModel.SetFacebookFlowState(true);
            FacebookModel.SignIn()
                .Then(Lambda(HandleSignedInToFacebook))
                .Finally(Lambda(() => { ApplicationFlowModel.SetFacebookFlowState(false); }))
                .Fail(this.Lambda((Exception error) =>
                {
                    HandleFacebookError(error);
                    // Raised after every failure, not only after a user cancel.
                    if (OnLoginCancelled != null)
                        OnLoginCancelled();
                }));
        }

        protected void HandleSignedInToFacebook()
        {
            Log.Info(this, "Signed in to Facebook");
            if (UserModel.AccountStatus.Blocked)
            {
                Log.Info(this, "User Blocked");
                Dispatch(StateMachineEvents.Triggers.ToUserBlocked);
            }
            else
            {
                Dispatch(StateMachineEvents.Triggers.To3DLobbyLoader);
            }
        }

        public long FacebookConnectBonusDisplayAmount()
        {
            return BonusModel.FacebookConnectBonusDisplayAmount;
        }

        protected void HandleFacebookError(Exception error)
        {
            // Logout happens first, for every exception type, before the error is classified.
            FacebookModel.LogOut();
            Log.Info(this, "Facebook failed to sign in: " + error.ToString());
            if (error is FacebookException)
            {
                FacebookException facebookError = error as FacebookException;
                Log.Info(this, "Facebook Exception: " + facebookError.ToString());
                Log.Info(this, "Facebook was cancelled: " + facebookError.WasCancelled);

                // Example: WasCancelled true only logs and raises nothing; WasCancelled false
                // raises Error.FacebookLogin.
                if (!facebookError.WasCancelled)
                {
                    ThrowError(Error.FacebookLogin);
                }
            }
            else if (error is AtlasException)
            {
                // An AtlasException raises Error.FacebookMerge; any other exception type is only
                // logged.
                ThrowError(Error.FacebookMerge);
            }
        }
    }
}
