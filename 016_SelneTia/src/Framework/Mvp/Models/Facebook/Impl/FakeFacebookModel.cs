/*
 * Provides the same public members as FacebookModel without contacting Facebook, and logs a
 * warning when initialized. Login sets the login flags, fills User with a fixed FacebookUser, and
 * starts a real profile-image download through IDownloadImageModel. It returns a promise already
 * dispatched with false. InitializeFacebook and LogoutCurrentUser also dispatch their promises
 * before returning them, and RefreshUser only raises UpdateSucceeded. FacebookUser at the end is
 * the plain property bag that Login puts into User.
 */
using System;
using SelneTia.Framework.Mvp.Models.ImageDownloader;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
using SelneTia.CyleBex.Infrastructure.Facebook;

namespace SelneTia.Framework.Mvp.Models.Facebook.Impl
{
    public class FakeFacebookModel : Model
    {
        public const bool SimulateHasExistingToken = false;
        public const bool SimulateAccountMerge = false;

        public FakeFacebookModel()
        {
        }

        /// <summary>
        /// Login sets this true, while InitializeFacebook and Logout set it false.
        /// </summary>
        public bool HasLoggedInBefore { get; private set; }
        public bool IsLoggedIn { get; private set; }
        public bool IsLogoutSupported { get; private set; }

        public event Action LoggingIn = () => { };
        public event Action LoginSucceeded = () => { };
        public event Action LoginFailed = () => { };
        public event Action UpdateFailed = () => { };
        public event Action UpdateSucceeded = () => { };

        public BindableProperty<IFacebookUser> User { get { return _user; } }

        public bool IsAttemptingLogin { get; private set; }

        public BindableProperty<UnityEngine.Texture> UserImage { get { return _userImage; } }

        private MutableBindableProperty<IFacebookUser> _user = new MutableBindableProperty<IFacebookUser>();
        private MutableBindableProperty<UnityEngine.Texture> _userImage = new MutableBindableProperty<UnityEngine.Texture>();

        protected override void Initialize()
        {
            Log.Warn(this, "Using FakeFacebookModel, Facebook will not work!");
        }

        public IPromise InitializeFacebook()
        {
            HasLoggedInBefore = false;

            var promise = new Promise();
            promise.Dispatch();
            return promise;
        }

        /// <summary>
        /// GetUser must run before GetUserImage, which reads User.Value.ProfileImageUrl.
        /// IsAttemptingLogin is never changed here, and LoginSucceeded fires after the promise is
        /// already dispatched.
        /// </summary>
        public IPromise<bool> Login()
        {
            LoggingIn();

            IsLoggedIn = true;
            HasLoggedInBefore = true;

            GetUser();

            GetUserImage();

            var merged = false;

            var promise = new Promise<bool>();
            promise.Dispatch(merged);
            LoginSucceeded();

            return promise;
        }

        public IPromise LogoutCurrentUser()
        {
            // Only the two flags are reset; User and UserImage keep the fixed user and texture.
            Logout();
            var promise = new Promise();
            promise.Dispatch();
            return promise;
        }

        public void RefreshUser()
        {
            // User is left as it is, so this raises the event without fetching anything.
            UpdateSucceeded();
        }

        public void Logout()
        {
            IsLoggedIn = false;
            HasLoggedInBefore = false;
        }

        public void ShareToWall(FacebookPost post)
        {
            // Nothing is shared and no analytics event is logged; the post is only written to the
            // debug log through its ToString.
            Log.Debug(this, "Posting to wall: {0}", post.ToString());
        }

        private void GetUser()
        {
            // Only identity, name, image and gender fields are filled; Link, Locale, Location,
            // TimeZone, Bio, Birthday and EMail keep their defaults.
            var user = new FacebookUser();
            user.Id = "888888888888";
            user.Name = "JoeBlogs";
            user.FirstName = "Joe";
            user.LastName = "Blogs";
            user.LargeProfileImageUrl = "https://en.facebookbrand.com/wp-content/uploads/2016/05/do18.jpg";
            user.ProfileImageUrl = "https://en.facebookbrand.com/wp-content/uploads/2016/05/do18.jpg";
            user.Gender = "male";
            _user.Set(user);
        }

        private void GetUserImage()
        {
            Get<IDownloadImageModel>().DownloadImageWithUrl(User.Value.ProfileImageUrl).Then(_userImage.Set);
        }
    }

    /// <summary>
    /// With no access modifier this class is internal to its assembly; every member is an
    /// auto-property with a public setter so GetUser can fill it.
    /// </summary>
    class FacebookUser : IFacebookUser
    {
        public FacebookUser()
        { }

        public string Id { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LargeProfileImageUrl { get; set; }
        public string ProfileImageUrl { get; set; }
        public string Gender { get; set; }
        public string Link { get; set; }
        public string Locale { get; set; }
        public IFacebookLocation Location { get; set; }
        public float TimeZone { get; set; }
        public string Bio { get; set; }
        public string Birthday { get; set; }
        public string EMail { get; set; }
    }

}
