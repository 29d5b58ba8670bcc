/*
 * Wraps the Facebook service reached through CoreTechContext.Facebook as a model that exposes the
 * current user and profile picture as bindable properties and raises plain events around login and
 * user refresh. Initialize and Login both call RefreshUser, which requests the Me promise. On
 * success it stores the user, downloads the profile image through IDownloadImageModel when the
 * image URL changed, and raises UpdateSucceeded. On failure it clears the user and raises
 * UpdateFailed. Login keeps IsAttemptingLogin set until the login promise settles, and sharing
 * logs the post's event type to the analytics model once the share dialog resolves.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.Framework.Mvp.Models.ImageDownloader;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Facebook.Impl
{
    public class FacebookModel : Model
    {
        public FacebookModel()
        {
        }

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised directly with no
        /// subscribers and no NullReferenceException.
        /// </summary>
        public event Action LoggingIn = () => { };
        public event Action LoginSucceeded = () => { };
        public event Action LoginFailed = () => { };
        public event Action UpdateFailed = () => { };
        public event Action UpdateSucceeded = () => { };

        /// <summary>
        /// Only this class writes these two properties; outside code sees them through the
        /// read-only User and UserImage.
        /// </summary>
        private MutableBindableProperty<IFacebookUser> _user = new MutableBindableProperty<IFacebookUser>();
        private MutableBindableProperty<Texture> _userImage = new MutableBindableProperty<Texture>();

        protected override void Initialize()
        {
            RefreshUser();
        }

        protected override void Dispose()
        {
            // Clearing the user on teardown makes anything bound to User see null.
            _user.Set(null);
        }

        public void RefreshUser()
        {
            CoreTechContext.Facebook.Me.Then(OnUserUpdated).Fail(UserUpdateFailed);
        }

        /// <summary>
        /// A first update, with no previous user, always downloads the image. Otherwise the old and
        /// new ProfileImageUrl are compared, so the same URL keeps the current texture and skips
        /// the download.
        /// </summary>
        private void OnUserUpdated(IFacebookUser user)
        {
            var shouldUpdatedUserImage = true;

            if (User.Value != null)
            {
                var currentProfile = User.Value.ProfileImageUrl;
                var newProfileImage = user.ProfileImageUrl;

                shouldUpdatedUserImage = currentProfile != newProfileImage;
            }

            // The user must be stored before the download, because the download reads the URL back
            // from User.Value.
            _user.Set(user);

            if (shouldUpdatedUserImage)
            {
                // The download finishes later, so UpdateSucceeded below fires before UserImage
                // changes.
                Get<IDownloadImageModel>().DownloadImageWithUrl(User.Value.ProfileImageUrl).Then(_userImage.Set);
            }

            UpdateSucceeded();
        }

        private void UserUpdateFailed(Exception obj)
        {
            // A failed refresh leaves User null, which bound listeners see as no signed-in user.
            _user.Set(null);

            UpdateFailed();
        }

        /// <summary>
        /// This is true from the start of Login until OnLoginComplete or OnLoginFailed resets it.
        /// </summary>
        public bool IsAttemptingLogin { get; private set; }

        public bool IsLoggedIn { get { return CoreTechContext.Facebook.IsSignedIn; } }

        public bool IsLogoutSupported { get { return CoreTechContext.Facebook.IsFacebookLogoutSupported; } }

        /// <summary>
        /// This reads the same service flag as IsLoggedIn.
        /// </summary>
        public bool HasLoggedInBefore { get { return CoreTechContext.Facebook.IsSignedIn; } }

        public BindableProperty<IFacebookUser> User { get { return _user; } }
        public BindableProperty<Texture> UserImage { get { return _userImage; } }

        public IPromise InitializeFacebook()
        {
            return CoreTechContext.Facebook.Initialized;
        }

        /// <summary>
        /// RefreshUser starts first, and LoggingIn fires before the flag is set. The service's own
        /// promise is returned, so callers chain on the same outcome these handlers observe.
        /// </summary>
        public IPromise<bool> Login()
        {
            RefreshUser();
            LoggingIn();
            IsAttemptingLogin = true;

            var loginPromise = CoreTechContext.Facebook.Login();
            loginPromise.Then(OnLoginComplete).Fail(OnLoginFailed);

            return loginPromise;
        }

        private void OnLoginComplete(bool merged)
        {
            LoginSucceeded();

            IsAttemptingLogin = false;
        }

        private void OnLoginFailed(Exception exception)
        {
            LoginFailed();

            IsAttemptingLogin = false;
        }

        public IPromise LogoutCurrentUser()
        {
            // Unlike Logout, this returns the service promise and leaves User unchanged.
            return CoreTechContext.Facebook.LogoutCurrentUser();
        }

        public void Logout()
        {
            CoreTechContext.Facebook.Logout();
            _user.Set(null);
        }

        public void ShareToWall(FacebookPost post)
        {
            var ret = CoreTechContext.Facebook.ShowFacebookShareDialog(post.ClickUrl, post.Title, post.Description, post.ImageUrl);
            // The lambda captures post.EventType, so analytics is logged with it only when the
            // share promise resolves.
            ret.Then(value => { OnShareComplete(value, post.EventType); });
        }

        private void OnShareComplete(string value, string eventType)
        {
            Get<Analytics.Impl.AnalyticsModel>().LogFacebookShare(eventType);
        }
    }
}
