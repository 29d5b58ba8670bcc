using System;
using System.Collections.Generic;
using Facebook.Unity;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Utility.Driver;

namespace SelneTia.CyleBex.Infrastructure.Facebook.Impl
{
    /// <summary>
    /// Social login through the Facebook SDK. Initialize starts the SDK and Login opens a session
    /// with the permissions of the configuration; a new session raises SessionReset. The answers
    /// the session gives (the player's profile, friends, app link, and the outcome of sharing,
    /// invites, scores and posts) are handed in through the driver, as scripted payloads
    /// (ScriptInject) taken in the order given; without a session each such call fails.
    /// </summary>
    internal class FacebookClient : IFacebookClient
    {
        private const string DriverChannel = "facebook";

        private PromiseResultDriver _driver = new PromiseResultDriver(DriverChannel);
        private IEnumerable<string> _permissions = new string[0];

        public FacebookClient()
        {
            Initialized = new Promise();
            Me = new Promise<IFacebookUser>();
        }

        public event Action SessionReset;

        /// <summary>
        /// Reports each SDK call as it ends: its name, its result and its error (or null).
        /// </summary>
        public event Action<string, string, string> FacebookAction;

        public bool IsInitialized { get; private set; }
        public IPromise Initialized { get; private set; }
        public bool IsBusy { get; private set; }
        public string FacebookToken { get; private set; }
        public IPromise<IFacebookUser> Me { get; private set; }

        /// <summary>
        /// A later configuration only changes the permissions the next login asks for.
        /// </summary>
        public void Initialize(IFacebookApiConfiguration config, string appId = null)
        {
            if (config != null && config.PermissionsToRequest != null)
            {
                _permissions = config.PermissionsToRequest;
            }
            if (IsInitialized || IsBusy)
            {
                return;
            }
            IsBusy = true;
            FB.Init(OnInitComplete);
        }

        private void OnInitComplete()
        {
            IsBusy = false;
            IsInitialized = true;
            Report("init", "initialized", null);
            // A session the SDK kept from an earlier run counts as a login.
            if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
            {
                StartSession(AccessToken.CurrentAccessToken);
            }
            Initialized.Dispatch();
        }

        /// <summary>
        /// Fails when the SDK is not ready, when the person cancels and when the SDK reports an
        /// error.
        /// </summary>
        public IPromise Login()
        {
            var outcome = new Promise();
            if (!IsInitialized || IsBusy)
            {
                outcome.ReportFail(new FacebookException(IsBusy ? "Facebook is busy" : "Facebook is not initialized"));
                return outcome;
            }

            IsBusy = true;
            FB.LogInWithReadPermissions(_permissions, result =>
            {
                IsBusy = false;
                Report("login", result.RawResult, result.Error);
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.AccessToken == null)
                {
                    outcome.ReportFail(new FacebookException(result));
                    return;
                }
                StartSession(result.AccessToken);
                outcome.Dispatch();
            });
            return outcome;
        }

        /// <summary>
        /// The profile of the new session is the next scripted answer.
        /// </summary>
        private void StartSession(AccessToken token)
        {
            FacebookToken = token.TokenString;
            Me = new Promise<IFacebookUser>();
            _driver.Drive(Me);
            if (SessionReset != null)
            {
                SessionReset();
            }
        }

        public void Logout()
        {
            FB.LogOut();
            FacebookToken = null;
            Me = new Promise<IFacebookUser>();
            Report("logout", "logged out", null);
        }

        /// <summary>
        /// The permissions the session was opened with; none without a session.
        /// </summary>
        public IEnumerable<string> GetPermissions()
        {
            return string.IsNullOrEmpty(FacebookToken) ? new string[0] : _permissions;
        }

        public IPromise<string> GetAppLink()
        {
            return FromSession(new Promise<string>(), "app_link");
        }

        public IPromise<string> ShowFacebookShareDialog(string url = "", string title = "", string description = "", string photoUrl = "")
        {
            return FromSession(new Promise<string>(), "share");
        }

        public IPromise<IEnumerable<FacebookFriend>> GetFriends()
        {
            return FromSession(new Promise<IEnumerable<FacebookFriend>>(), "friends");
        }

        public IPromise ShowAppInvite(string appLink, string imageUrl = null)
        {
            return FromSession(new Promise(), "app_invite");
        }

        public IPromise PostAppScore(int score)
        {
            return FromSession(new Promise(), "app_score");
        }

        public IPromise PostImage(string title, byte[] image)
        {
            return FromSession(new Promise(), "post_image");
        }

        /// <summary>
        /// The picture of a friend is the one its entry in the friends list gives; this client
        /// knows no other address for it.
        /// </summary>
        public string GetProfileImageUrl(string userId)
        {
            return string.Empty;
        }

        public void ScriptInject(ScriptedAsyncPayload payload)
        {
            _driver.Enqueue(payload);
        }

        /// <summary>
        /// Forgets the scripted answers not yet used, e.g. when a login got stuck.
        /// </summary>
        public void ResetDriver()
        {
            Log.Debug(this, "Facebook driver reset");
            _driver = new PromiseResultDriver(DriverChannel);
            IsBusy = false;
        }

        private TPromise FromSession<TPromise>(TPromise promise, string action) where TPromise : IBasePromise
        {
            if (string.IsNullOrEmpty(FacebookToken))
            {
                Report(action, null, "not logged in");
                promise.ReportFail(new FacebookException("Not logged in to Facebook"));
                return promise;
            }
            _driver.Drive(promise);
            return promise;
        }

        private void Report(string name, string result, string error)
        {
            if (FacebookAction != null)
            {
                FacebookAction(name, result, error);
            }
        }
    }
}
