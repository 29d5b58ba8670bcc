/*
 * Sits between the Facebook client and the game back end. It initialises the client from
 * configuration published on the data router and passes client actions to NewRelic. It also
 * completes logins. Login only starts the client login and returns a pending promise. When the
 * client later raises SessionReset, the user's profile is fetched and sent to Atlas as a connect
 * request. The Atlas result settles that promise with whether accounts were merged, while any
 * failure along the way rejects it. Focus changes, compared against a saved preference, can reset
 * the Facebook driver while a login is outstanding.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Infrastructure.Facebook.Impl;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Utility;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Facebook.Impl
{
    class FacebookService : IFacebookService
    {
        private IDataRouterService _router;
        private IAtlasService _atlas;
        private INewRelicService _newRelic;
        private IFacebookClient _client;
        private IAnalyticsEventService _analytics;
        private IApplicationContext _appContext;

        /// <summary>
        /// Holds at most one login in progress. Login hands this same promise back while it is
        /// pending, and SucceedLogin and FailLoginWithError settle it only while it is still
        /// pending.
        /// </summary>
        private IPromise<bool> _loginPromise;
        /// <summary>
        /// Set when Login starts and cleared when the login promise settles or when the driver is
        /// reset. OnApplicationFocus resets the driver only while this is true.
        /// </summary>
        private bool _reqCancel;
        /// <summary>
        /// Last value of the ActivateTimestamp preference seen, read when the service is
        /// constructed. OnApplicationFocus compares it with the current value and then stores that
        /// value.
        /// </summary>
        private string _signInWorkAround = PlayerPrefs.GetString("ActivateTimestamp");

        /// <summary>
        /// The context's form: login results go to the analytics service given, and a Facebook
        /// logout the application context still requires is done once the client is initialised.
        /// </summary>
        public FacebookService(IDataRouterService router, IAtlasService atlas, INewRelicService newRelic, IAnalyticsEventService analytics, IApplicationContext appContext)
            : this(router, atlas, newRelic)
        {
            _analytics = analytics;
            _appContext = appContext;
        }

        /// <summary>
        /// Chained constructors run this body before the five-argument form assigns _analytics and
        /// _appContext, so anything it calls synchronously still sees both fields as null.
        /// </summary>
        public FacebookService(IDataRouterService router, IAtlasService atlas, INewRelicService newRelic)
        {
            _router = router;
            _atlas = atlas;
            _newRelic = newRelic;
            AddNewRelicLogging();

            // With no router there is no configuration to wait for, so the client is initialised
            // at once with a null configuration.
            if(_router != null)
            {
                _router.Subscribe<IFacebookApiConfiguration>(Initialize);
            }
            else
            {
                Initialize(null);
            }

            // SessionReset starts the second half of the login flow. The user's profile is turned
            // into a ConnectFacebookRequest, and the Atlas reply settles _loginPromise. A failure
            // to load the profile or to connect rejects it.
            Client.SessionReset += () => Me.Then(me =>
                                                 {
                                                     // Only the part before the first comma becomes City.
                                                     // "Paris, France" splits into "Paris" and " France",
                                                     // so City is "Paris". With no location, the
                                                     // one-element array gives City a null value.
                                                     var locationData = me.Location != null
                                                                            ? me.Location.Name.Split(',')
                                                                            : new string[1];
                                                     var request = new ConnectFacebookRequest
                                                                       {
                                                                           Birthday = null,
                                                                           City = locationData[0],
                                                                           Country = null,
                                                                           Currency = null,
                                                                           Email = me.EMail,
                                                                           FirstName = me.FirstName,
                                                                           LastName = me.LastName,
                                                                           Gender = me.Gender,
                                                                           Locale = me.Locale,
                                                                           Name = me.Name,
                                                                           NetworkUserId = me.Id,
                                                                           Photo = me.ProfileImageUrl,
                                                                           State = null,
                                                                           Timezone = (int)
                                                                                      Math.Round(me.TimeZone, 0),
                                                                       };

                                                     _atlas.ConnectFacebook(request).
                                                         Then(SucceedLogin).
                                                         Fail(FailLoginWithError);
                                                 }).Fail(FailLoginWithError);
        }

        public IFacebookClient Client
        {
            // When no client has been stored, every member reads the factory's current instance.
            // After FacebookFactory.ResetDriver, calls may therefore reach a different client
            // object.
            get { return _client ?? FacebookFactory.Instance; }
        }

        public string FacebookToken
        {
            get { return Client.FacebookToken; }
        }

        public bool IsSignedIn
        {
            // Signed in means the client holds a token that is neither null nor empty; the token's
            // validity is not checked.
            get { return !string.IsNullOrEmpty(FacebookToken); }
        }

        public IPromise<IFacebookUser> Me
        {
            get { return Client.Me; }
        }

        public IPromise Initialized
        {
            get { return Client.Initialized; }
        }

        public bool IsInitialized
        {
            get { return Client.IsInitialized; }
        }

        public bool IsBusy
        {
            // Reports busy while the client is still initialising, so callers treat an
            // uninitialised client the same as one doing work.
            get { return !IsInitialized || Client.IsBusy; }
        }

        private void AddNewRelicLogging()
        {
            // Only the concrete FacebookClient raises FacebookAction; other client types get no
            // NewRelic logging.
            var fbClient = Client as FacebookClient;
            if (fbClient != null)
            {
                fbClient.FacebookAction += _newRelic.RecordFacebookEvent;
            }
        }

        private void Initialize(IFacebookApiConfiguration config)
        {
            Client.Initialize(config);
            // A logout that was asked for before initialisation is carried out here. The flag is
            // then cleared so that it happens only once.
            if (_appContext != null && _appContext.IsFacebookLogoutRequired)
            {
                Client.Logout();
                _appContext.IsFacebookLogoutRequired = false;
            }
        }

        private void SucceedLogin(IFacebookConnectedData result)
        {
            // The service given is used; a service built without one posts through the shared client.
            if (_analytics != null)
            {
                _analytics.SendAnalyticsEvent("fb_connect_merge_complete", "accounts_merged", result.AccountsMerged.ToString());
            }
            else
            {
            AnalyticsEventService.SendAnalyticsEvent("fb_connect_merge_complete", "accounts_merged",
                                                                                  result.AccountsMerged.ToString(), null,
                                                                                  null, null);
            }
            // Settles the login only if Login is still waiting. A session reset that no Login call
            // started still sends the analytics event but resolves nothing.
            if(_loginPromise != null && _loginPromise.State == BasePromise.PromiseState.Pending)
            {
                _loginPromise.Dispatch(result.AccountsMerged);
            }
        }

        private void FailLoginWithError(Exception error)
        {
            if (_loginPromise != null && _loginPromise.State == BasePromise.PromiseState.Pending)
            {
                _loginPromise.ReportFail(error);
            }
        }

        public void OnApplicationFocus(bool focusStatus)
        {
            if (!focusStatus)
            {
                return;
            }
            // Waits one second after focus returns before comparing the stored timestamp with the
            // current preference. The driver is reset only if the timestamp changed and a login is
            // in progress. The new timestamp is then stored either way.
            StaticDeferredCall.Execute(TimeSpan.FromSeconds(1), () =>
                {
                    var timestamp = PlayerPrefs.GetString("ActivateTimestamp");
                    if (_signInWorkAround != timestamp && _reqCancel)
                    {
                        _reqCancel = false;
                        Log.Debug(this, "RESET FACEBOOK");
                        FacebookFactory.ResetDriver();
                    }
                    _signInWorkAround = timestamp;
                    Log.Debug(this, "FACEBOOK ACTIVATE {0}", timestamp);
                });
        }

        public IPromise<IEnumerable<FacebookFriend>> GetFriends()
        {
            return Client.GetFriends();
        }

        public string GetProfileImageUrl(string userId)
        {
            return Client.GetProfileImageUrl(userId);
        }

        public IPromise<bool> Login()
        {
            // A second call during a pending login gets the same promise back, so the client login
            // is not started twice.
            if(_loginPromise != null && _loginPromise.State == BasePromise.PromiseState.Pending)
            {
                return _loginPromise;
            }

            _reqCancel = true;
            _loginPromise = new Promise<bool>();
            // Only a client failure is handled here. Success arrives later, through SessionReset,
            // the Atlas connect call and SucceedLogin.
            Client.Login().Fail(FailLoginWithError);
            // Runs on success and on failure alike, so the focus handler stops resetting the
            // driver once the login has been decided.
            _loginPromise.Finally(() => { _reqCancel = false; });

            return _loginPromise;
        }

        public IEnumerable<string> GetPermissions()
        {
            return Client.GetPermissions();
        }

        public void Logout()
        {
            Client.Logout();
        }

        public IPromise LogoutCurrentUser()
        {
            var outcome = new Promise();
            // When the client is not initialised and there is no application context, nothing is
            // logged out, yet the promise still resolves.
            if (IsInitialized)
            {
                Logout();
            }
            else if (_appContext != null)
            {
                // Initialize logs out and clears the flag, in this run or the next.
                _appContext.IsFacebookLogoutRequired = true;
            }
            outcome.Dispatch();
            return outcome;
        }

        public bool IsFacebookLogoutSupported
        {
            // True only for the concrete FacebookClient, the same type check that
            // AddNewRelicLogging uses.
            get { return Client is FacebookClient; }
        }

        public IPromise PostAppScore(int score)
        {
            return Client.PostAppScore(score);
        }

        public IPromise PostImage(string title, byte[] image)
        {
            return Client.PostImage(title, image);
        }

        public void ShowAppInvite(string appLink, string imageUrl)
        {
            Client.ShowAppInvite(appLink, imageUrl);
        }

        public IPromise<string> ShowFacebookShareDialog(string url, string title, string description, string photoUrl)
        {
            return Client.ShowFacebookShareDialog(url, title, description, photoUrl);
        }
    }
}
