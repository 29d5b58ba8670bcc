/*
 * Backs the settings screen: it exposes Facebook profile data, account and build info, legal-page
 * links and support, and routes login and close through the state machine. While the state is
 * active it turns CRM off. It remembers the previous IsEnabled value on entry and puts it back on
 * exit, so the two handlers must run as a pair.
 */
using System;
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Facebook;
using SelneTia.Framework.Mvp.Models.Native;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Mvp.Models.Zendesk;
using SelneTia.Framework.StateMachine;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class SettingsPresenter : PresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        public event Action OnLoginCancelled;
        public event Action OnFacebookLoaded;
        /// <summary>
        /// Assigned in Awake from FacebookModel.UserName, and null until Awake has run.
        /// </summary>
        public BindableProperty<string> FacebookUserName;
        public BindableProperty <Texture> FacebookUserImage;
        /// <summary>
        /// Holds CrmModel.IsEnabled as it was on state entry; it defaults to false, so an exit
        /// without a prior entry would leave CRM disabled.
        /// </summary>
        private bool _CrmModelWasEnabled;

        #region Model Implementation

        /// <summary>
        /// Each model accessor resolves through Locator on every use rather than caching.
        /// </summary>
        private FacebookModel FacebookModel => Locator.Get<FacebookModel>();
        private UserModel UserModel => Locator.Get<UserModel>();
        private NativeModel NativeModel => Locator.Get<NativeModel>();
        private BonusModel BonusModel => Locator.Get<BonusModel>();

        private CrmModel CrmModel => Locator.Get<CrmModel>();

        #endregion

        #region MonoBehaviour Implementation

        private void Awake()
        {
            FacebookUserName = FacebookModel.UserName;
            FacebookUserImage = FacebookModel.UserImage;
        }

        #endregion

        #region Settings Implementation

        public bool IsUserSignedInFacebook()
        {
            return FacebookModel.IsSignedIn;
        }

        public void LoginToFacebook()
        {
            Dispatch(StateMachineEvents.Triggers.ToSettingsFacebookLogin);
        }

        public Texture UserImage()
        {
            return FacebookModel.UserImage.Value;
        }

        public string UserFirstAndLastName()
        {
            // Joins with a single space; if either name is empty the result has a leading or
            // trailing space.
            return FacebookModel.UserFirstName + " " + FacebookModel.UserLastName;
        }

        public void ToggleMuteAnalytics(bool isEnabled)
        {
            AnalyticsModel.LogAudioToggled(isEnabled);
        }

        public string UserPlatformAccountId()
        {
            return UserModel.PlatformAccountId.Value;
        }

        public bool IsTermsAndConditionsUrlValid()
        {
            // Pairs with TermsAndConditionsUrl: a null or empty URL reports false here, and the
            // opener method does not check it itself.
            return !String.IsNullOrEmpty(ApplicationModel.TermsAndConditionsUrl);
        }

        public void TermsAndConditionsUrl()
        {
            Application.OpenURL(ApplicationModel.TermsAndConditionsUrl);
        }

        public bool IsPrivatePolicyUrlValid()
        {
            // Same check as above, for the privacy policy link opened by PrivatePolicyUrl.
            return !String.IsNullOrEmpty(ApplicationModel.PrivatePolicyUrl);
        }

        public void PrivatePolicyUrl()
        {
            Application.OpenURL(ApplicationModel.PrivatePolicyUrl);
        }

        public string VersionNumber()
        {
            return NativeModel.BundleVersion;
        }

        public string VersionBuild()
        {
            return NativeModel.BundleBuild;
        }

        public string PlatformName()
        {
            return NativeModel.Platform;
        }

        public void Close()
        {
            this.Back<StateMachineEvents.Triggers>();
        }

        public void ContactSupport()
        {
            // ZendeskModel is fetched from Locator on each call instead of through a property like
            // the other models.
            Locator.Get<ZendeskModel>().ShowHelpCenter();
        }

        #endregion

        #region IEnter//IExit

        public void OnEnterState()
        {
            DisableCrms();
        }

        private void DisableCrms()
        {
            // Captured before disabling, so OnExitState can restore exactly this value.
            _CrmModelWasEnabled = CrmModel.IsEnabled;
            CrmModel.IsEnabled = false;
        }

        public void OnExitState()
        {
            RestoreCrmEnabledState();
        }

        private void RestoreCrmEnabledState()
        {
            CrmModel.IsEnabled = _CrmModelWasEnabled;
        }

        #endregion
    }
}
