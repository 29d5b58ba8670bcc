/*
 * Drives the settings screen: sound and music toggles, Facebook sign-in with the user's picture
 * and name, support and legal links, close, and account id and version text. Listeners are added
 * in OnEnable and removed in OnDisable, and the screen is redrawn on enable, on state entry and
 * when Facebook data loads. Most buttons disable all buttons and run their action after the click
 * sound.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;
using SelneTia.Framework.Utility.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class SettingsView : Mvp.Views.ViewBehaviour<SettingsPresenter>, IEnterStateHandler
    {
        /// <summary>
        /// Each toggle is on when its channel is audible, which is the inverse of the stored mute
        /// flag.
        /// </summary>
        public Toggle SoundMute;
        public Toggle MusicMute;

        /// <summary>
        /// Used as indexes into UIButtonComponents, so the inspector array must list its buttons in
        /// this order: sign-in 0, support 1, privacy 2, terms 3, close 4.
        /// </summary>
        private enum ButtonComponents {SignInWithFacebook, Support, PrivatePolicy, TermsAndConditions, Close }

        /// <summary>
        /// The music toggle's state at enable, compared on disable to decide whether to send
        /// analytics.
        /// </summary>
        private bool _initialMusicState;
        public GameObject FacebookUserInfo;
        public RawImage FacebookUserImage;
        public Text FacebookUserName;


        public Text TextPlatformAccountID;
        public Text TextVersionNumber;
        public Button[] UIButtonComponents;
        
        /// <summary>
        /// Listeners are added on every enable and removed in OnDisable, so reopening the
        /// screen keeps a single copy of each handler.
        /// </summary>
        void OnEnable()
        {
            UIButtonComponents[(int)ButtonComponents.SignInWithFacebook].onClick.AddListener(OnButtonSignInWithFacebookClick);
            UIButtonComponents[(int) ButtonComponents.Support].onClick.AddListener(OnButtonSupportClick);
            UIButtonComponents[(int) ButtonComponents.PrivatePolicy].onClick.AddListener(OnButtonPrivatePolicyClick);
            UIButtonComponents[(int) ButtonComponents.TermsAndConditions].onClick.AddListener(OnButtonTermsAndConditionsClick);
            UIButtonComponents[(int) ButtonComponents.Close].onClick.AddListener(OnButtonCloseClick);

            Presenter.FacebookUserImage.OnChange += SetFacebookUserImage;
            Presenter.FacebookUserName.OnChange += SetFacebookUserName;
            Presenter.OnLoginCancelled += EnableButtons;
            Presenter.OnFacebookLoaded += OnFacebookLoaded;

            // isOn is set before AddListener, so applying the initial value does not run the
            // handler or play a click.
            SoundMute.isOn = !MutedSounds.Value;
            SoundMute.onValueChanged.AddListener(OnSoundMuteChanged);

            MusicMute.isOn  = !MutedMusic.Value;
            _initialMusicState = MusicMute.isOn;
            MusicMute.onValueChanged.AddListener(OnMusicMuteChanged);
            
            RefreshUiComponents();
            PlayClip("Settings Click", audioGroup: AudioGroups.Sounds);
        }


        void OnDisable()
        {
            UIButtonComponents[(int)ButtonComponents.SignInWithFacebook].onClick.RemoveListener(OnButtonSignInWithFacebookClick);
            UIButtonComponents[(int) ButtonComponents.Support].onClick.RemoveListener(OnButtonSupportClick);
            UIButtonComponents[(int) ButtonComponents.PrivatePolicy].onClick.RemoveListener(OnButtonPrivatePolicyClick);
            UIButtonComponents[(int) ButtonComponents.TermsAndConditions].onClick.RemoveListener(OnButtonTermsAndConditionsClick);
            UIButtonComponents[(int) ButtonComponents.Close].onClick.RemoveListener(OnButtonCloseClick);
            SoundMute.onValueChanged.RemoveListener(OnSoundMuteChanged);
            MusicMute.onValueChanged.RemoveListener(OnMusicMuteChanged);

            Presenter.FacebookUserImage.OnChange -= SetFacebookUserImage;
            Presenter.FacebookUserName.OnChange -= SetFacebookUserName;
            Presenter.OnLoginCancelled -= EnableButtons;
            Presenter.OnFacebookLoaded -= OnFacebookLoaded;
            // Runs after the listeners are removed, comparing the final music toggle with the
            // value recorded at enable.
            ConsiderAnalyticsLog();
        }

        private void ConsiderAnalyticsLog()
        {
            // Example: music on when opened and off when closed sends false; switching it off and
            // back on sends nothing.
            if (_initialMusicState != MusicMute.isOn)
            {
                Presenter.ToggleMuteAnalytics(MusicMute.isOn);
            }
        }

        public void OnEnterState()
        {
            RefreshUiComponents();
        }


        private void RefreshUiComponents()
        {
            SetFacebookUserImage(Presenter.FacebookUserImage.Value);
            SetFacebookUserName(Presenter.FacebookUserName.Value);
            // Exactly one of the sign-in button and the user info panel is active.
            UIButtonComponents[(int) ButtonComponents.SignInWithFacebook].gameObject.SetActive(
                !Presenter.IsUserSignedInFacebook());
            FacebookUserInfo.SetActive(Presenter.IsUserSignedInFacebook());

            // Replace finds the placeholder only the first time. Once "<id>" has become a number,
            // later refreshes leave the text as it is, and the same holds for the version
            // placeholders.
            TextPlatformAccountID.text = TextPlatformAccountID.text.Replace("<id>", Presenter.UserPlatformAccountId().ToString());
            TextVersionNumber.text = TextVersionNumber.text
                .Replace("<version number>", Presenter.VersionNumber())
                .Replace("<x>", Presenter.VersionBuild())
                .Replace("<environment>", Presenter.PlatformName());

            // A link button is hidden whenever the presenter reports its URL as invalid.
            UIButtonComponents[(int) ButtonComponents.PrivatePolicy].gameObject.SetActive(Presenter.IsPrivatePolicyUrlValid());
            UIButtonComponents[(int) ButtonComponents.TermsAndConditions].gameObject.SetActive(Presenter.IsTermsAndConditionsUrlValid());
        }

        private void OnFacebookLoaded()
        {
            RefreshUiComponents();
        }

       
        private void SetFacebookUserImage(Texture facebookUserImage)
        {
            FacebookUserImage.texture = facebookUserImage;
        }

        private void SetFacebookUserName(string userName)
        {
            FacebookUserName.text = userName;
        }


        private void OnSoundMuteChanged(bool isSoundOn)
        {
            PlayClip("Button Click", audioGroup: AudioGroups.Sounds);
            // The bool argument is not used; the change is applied by MuteSoundsToggle.
            MuteSoundsToggle();
        }

        private void OnMusicMuteChanged(bool isSoundOn)
        {
            PlayClip("Button Click", audioGroup: AudioGroups.Sounds);
            MuteMusicToggle();
        }

        public void OnButtonSignInWithFacebookClick()
        {
            DisableButtons();
            // Waits the click clip's length so the sound plays before sign-in starts. The buttons
            // stay disabled until sign-in is cancelled or the app resumes.
            var delay = PlayClip("Button Click", audioGroup: AudioGroups.Sounds).clip.length;
            this.SetTimeout(Presenter.LoginToFacebook, delay);
        }

        public void OnButtonSupportClick()
        {
            DisableButtons();

            var delay = PlayClip("Button Click", audioGroup: AudioGroups.Sounds).clip.length;
            this.SetTimeout(Presenter.ContactSupport, delay);
        }

        public void OnButtonPrivatePolicyClick()
        {
            var delay = PlayClip("Button Click", audioGroup: AudioGroups.Sounds).clip.length;
            // The click plays either way; an invalid URL only logs a warning and leaves the
            // buttons enabled.
            if (Presenter.IsPrivatePolicyUrlValid())
            {
                DisableButtons();
                this.SetTimeout(Presenter.PrivatePolicyUrl, delay);
            }
            else
                Log.Warn(this, "PrivatePolicyUrl is empty or null");
        }

        public void OnButtonTermsAndConditionsClick()
        {
            var delay = PlayClip("Button Click", audioGroup: AudioGroups.Sounds).clip.length;

            if (Presenter.IsTermsAndConditionsUrlValid())
            {
                DisableButtons();
                this.SetTimeout(Presenter.TermsAndConditionsUrl, delay);
            }
            else
                Log.Warn(this, "TermsAndConditionsUrl is empty or null");
        }

        public void OnButtonCloseClick()
        {
            // Only the close button is disabled here, not the whole set.
            UIButtonComponents[(int)ButtonComponents.Close].interactable = false;
            PlayClip("Game Info Message Close", audioGroup: AudioGroups.Sounds );
            Presenter.Close();
        }

        private void DisableButtons()
        {
            foreach (var UIButtonComponent in UIButtonComponents)
            {
                UIButtonComponent.interactable = false;
            }
        }

        private void EnableButtons()
        {
            foreach (var UIButtonComponent in UIButtonComponents)
            {
                UIButtonComponent.interactable = true;
            }
        }

        public void OnApplicationPause(bool paused)
        {
            // Resuming re-enables all buttons, ending the disabled state left by a delayed
            // support, link or sign-in action.
            if (!paused)
            {
                EnableButtons();
            }
        }
    }
}
