/*
 * Extends the shared FacebookModel with name properties that follow the signed-in user, members
 * that map the interface onto the base model, and an automatic sign-in chain. OnUserChanged copies
 * the user's name parts into bindable properties whenever the base User property changes; it is
 * subscribed in Initialize and removed in Dispose. AutomaticSignIn chains four steps: wait for
 * Facebook initialization, log in, then restart the application when accounts were merged or
 * otherwise refresh bonus status, and finally force a level update. Failures of login and
 * re-initialization are sent to the event logger and fail that step's promise.
 */
using JalraTo.Mvp.Models.Bonus;
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Integration.Facebook;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Facebook.Impl;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Promises.Impl;

namespace SelneTia.JalraTo.Mvp.Models
{
    public class CashmanFacebookModel : FacebookModel, ICashmanFacebookModel
    {
        /// <summary>
        /// Filled on first use of EventLogger and reused afterwards.
        /// </summary>
        private IEventLogger _eventLogger;

        protected CashmanAudioModel CashmanAudioModel {
            get { return Get<CashmanAudioModel>(); }
        }

        protected virtual IEventLogger EventLogger {
            // Virtual so a subclass can supply a different logger.
            get { return _eventLogger ?? (_eventLogger = Get<IEventLogger>()); }
        }

        public bool IsInitialized {
            get { return CoreTechContext.Facebook.IsInitialized; }
        }

        /// <summary>
        /// Written in FacebookLogin and read by Reinit, which comes after it in AutomaticSignIn's
        /// chain; it selects between a full startup and a bonus refresh.
        /// </summary>
        private bool _haveAccountsBeenMerged;

        private readonly MutableBindableProperty<string> _userFirstName = new MutableBindableProperty<string>();
        private readonly MutableBindableProperty<string> _userName = new MutableBindableProperty<string>();
        private readonly MutableBindableProperty<string> _userLastName = new MutableBindableProperty<string>();
        private readonly MutableBindableProperty<string> _userId = new MutableBindableProperty<string>();

        protected override void Initialize()
        {
            // Subscribing before base.Initialize means any change the base makes while
            // initializing also reaches OnUserChanged.
            User.OnChange += OnUserChanged;
            base.Initialize();
        }

        protected override void Dispose()
        {
            User.OnChange -= OnUserChanged;
            base.Dispose();
        }

        /// <summary>
        /// The name parts follow the signed-in user; with no user they are all null.
        /// </summary>
        private void OnUserChanged(IFacebookUser user)
        {
            _userFirstName.Value = user == null ? null : user.FirstName;
            _userName.Value = user == null ? null : user.Name;
            _userLastName.Value = user == null ? null : user.LastName;
            _userId.Value = user == null ? null : user.Id;
        }

        #region IFacebookModel members the base model names otherwise

        /// <summary>
        /// Exposed as read-only BindableProperty while the mutable instances stay private to
        /// OnUserChanged.
        /// </summary>
        public BindableProperty<string> UserFirstName { get { return _userFirstName; } }
        public BindableProperty<string> UserName { get { return _userName; } }
        public BindableProperty<string> UserLastName { get { return _userLastName; } }
        public BindableProperty<string> UserId { get { return _userId; } }

        /// <summary>
        /// Looked up through the model locator on each access rather than cached.
        /// </summary>
        public FacebookComponent FacebookApi
        {
            get { return ModelLocator.GetCoreTechComponent<FacebookComponent>(); }
        }

        public bool IsSignedIn
        {
            get { return IsLoggedIn; }
        }

        public IPromise SignIn()
        {
            // Wraps the base Login's bool promise as a plain IPromise; callers get completion or
            // failure but not the bool.
            return new PromiseWrapper<bool>(Login());
        }

        public void RefreshMeData()
        {
            RefreshUser();
        }

        public void LogOut()
        {
            Logout();
        }

        #endregion

        #region Implementation of ICashmanFacebookModel

        public IPromise AutomaticSignIn()  {
            var promiseChain = new PromiseChain();
            // Each step is a method returning a promise; the chain's Do result is what callers
            // wait on for the whole sequence.
            promiseChain.Chain(FaceookInitialized).Chain(FacebookLogin).Chain(Reinit).Chain(RefreshData);
            return promiseChain.Do();
        }

        /// <summary>
        /// Returns the same promise the Initialized property exposes.
        /// </summary>
        private IPromise FaceookInitialized() {
            return CoreTechContext.Facebook.Initialized;
        }

        private IPromise FacebookLogin()  {
            var promise = new Promise();
            // On success the merge flag is stored before the returned promise is dispatched; on
            // failure FacebookApiLoginFail is recorded and the failure is passed on.
            CoreTechContext.Facebook.Login().Then(haveAccountsBeenMerged => {
                Log.Warn(this, "FacebookLogin success, haveAccountsBeenMerged: " + haveAccountsBeenMerged);
                _haveAccountsBeenMerged = haveAccountsBeenMerged;
                promise.Dispatch();
            }).Fail(ex => {
                EventLogger.RecordExceptionEvent(LoadingEvent.FacebookApiLoginFail, ex);
                promise.ReportFail(ex);
            });

            return promise;
        }

        private IPromise Reinit()
        {
            var promise = new Promise();
            // Merged accounts trigger a full application startup; otherwise only the bonus status
            // is refreshed.
            if (_haveAccountsBeenMerged) {
                Startup().Then(() => {
                    promise.Dispatch();
                }).Fail(ex => {
                    // In this branch the promise fails before the two exception events are
                    // recorded; in the bonus branch they are recorded first.
                    promise.ReportFail(ex);
                    EventLogger.RecordExceptionEvent(LoadingEvent.FacebookModelStartupFail, ex);
                    EventLogger.RecordExceptionEvent(LoadingEvent.FacebookModelReInitFail, ex);
                });
            } else {
                RefreshBonusStatus().Then(() => {
                    promise.Dispatch();
                }).Fail(ex => {
                    EventLogger.RecordExceptionEvent(LoadingEvent.FacebookRefreshBonusStatusFail, ex);
                    EventLogger.RecordExceptionEvent(LoadingEvent.FacebookModelReInitFail, ex);
                    promise.ReportFail(ex);
                });
            }

            return promise;
        }

        private IPromise RefreshData()
        {
            var promise = new Promise();
            // ForceLevelUpdate returns nothing, so the promise is dispatched right after the call
            // and the chain does not wait on any later level change.
            ForceLevelUpdate();
            promise.Dispatch(); 
            return promise;
        }

        private IPromise Startup() {
            return Get<IApplicationModel>().Startup();
        }

        private IPromise RefreshBonusStatus() {
            return Get<ICashmanBonusModel>().RefreshBonusStatus();
        }

        private void ForceLevelUpdate()  {
            Get<ILevelUpModel>().ForceLevelUpdate();
        }

        /// <summary>
        /// Same promise as FaceookInitialized, the first step of the sign-in chain.
        /// </summary>
        public IPromise Initialized {
            get { return CoreTechContext.Facebook.Initialized; }
        }

        #endregion
    }
}
