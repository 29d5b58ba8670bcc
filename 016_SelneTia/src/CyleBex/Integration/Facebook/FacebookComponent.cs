/*
 * Puts the Facebook service on a Unity object, creating a single shared instance from sibling
 * components and forwarding every IFacebookService member to it. The service is built from the
 * data router, Atlas and NewRelic components on the same object. It uses the three-argument
 * constructor, so it gets no analytics service and no application context of its own. Awake forces
 * that construction as soon as the object loads, and Unity's focus message is passed on so the
 * service can react when the app returns to the foreground.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Facebook.Impl;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Routing;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Facebook
{
    /// <summary>
    /// These attributes make Unity add the router and Atlas components. NewRelicComponent is read
    /// by Service as well but is not listed here.
    /// </summary>
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class FacebookComponent : MonoBehaviour, IFacebookService
    {
        private IFacebookService _service;
        private IFacebookClient _client;

        public IFacebookService Service
        {
            get
            {
                // The factory runs only when CoreTechSingleton has no FacebookService yet. A later
                // component on another object reuses the existing instance, and its own sibling
                // components are never read.
                return _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(
                                                   () =>
                                                       {
                                                           var router = GetComponent<DataRouterComponent>().Service;
                                                           var atlas = GetComponent<AtlasComponent>().Service;
                                                           var newRelic = GetComponent<NewRelicComponent>().Service;
                                                           // With no analytics service or application context,
                                                           // login results go through the static analytics
                                                           // call, and LogoutCurrentUser cannot defer a logout
                                                           // until the client is initialised.
                                                           return new FacebookService(router, atlas, newRelic);
                                                       }));
            }
        }

        public IFacebookClient Client
        {
            get { return Service.Client; }
        }

        /// <summary>
        /// Reading Service here builds the service when the object loads. That in turn subscribes
        /// to the Facebook configuration and hooks the session-reset login flow before any caller
        /// asks for them.
        /// </summary>
        public void Awake()
        {
            Log.Info(Service, "Initializing Facebook service");
        }

        /// <summary>
        /// Unity sends this message to the component; the service ignores focus loss and acts only
        /// when focus returns.
        /// </summary>
        public void OnApplicationFocus(bool focusStatus)
        {
            Service.OnApplicationFocus(focusStatus);
        }

        #region IFacebookService

        public string FacebookToken
        {
            get { return Service.FacebookToken; }
        }

        public bool IsSignedIn
        {
            get { return Service.IsSignedIn; }
        }

        public IPromise<IFacebookUser> Me
        {
            // Forwards the client's promise for the signed-in user's profile; the service itself
            // adds nothing to it.
            get { return Service.Me; }
        }

        public IPromise Initialized
        {
            get { return Service.Initialized; }
        }

        public bool IsInitialized
        {
            get { return Service.IsInitialized; }
        }

        public bool IsBusy
        {
            get { return Service.IsBusy; }
        }

        public IPromise<IEnumerable<FacebookFriend>> GetFriends()
        {
            return Service.GetFriends();
        }

        public string GetProfileImageUrl(string userId)
        {
            return Service.GetProfileImageUrl(userId);
        }

        public IPromise<bool> Login()
        {
            return Service.Login();
        }

        public IEnumerable<string> GetPermissions()
        {
            return Service.GetPermissions();
        }

        public void Logout()
        {
            Service.Logout();
        }

        public IPromise LogoutCurrentUser()
        {
            // The returned promise is already resolved when it comes back, whether or not a logout
            // actually took place.
            return Service.LogoutCurrentUser();
        }

        public bool IsFacebookLogoutSupported
        {
            get { return Service.IsFacebookLogoutSupported; }
        }

        public IPromise PostAppScore(int score)
        {
            return Service.PostAppScore(score);
        }

        public IPromise PostImage(string title, byte[] image)
        {
            return Service.PostImage(title, image);
        }

        public void ShowAppInvite(string appLink, string imageUrl)
        {
            Service.ShowAppInvite(appLink, imageUrl);
        }

        public IPromise<string> ShowFacebookShareDialog(string url, string title, string description, string photoUrl)
        {
            return Service.ShowFacebookShareDialog(url, title, description, photoUrl);
        }

        #endregion
    }
}
