/*
 * Holds the contract for a Facebook session. Initialize takes the API configuration and an
 * optional app id, and readiness shows through IsInitialized and the Initialized promise. Most
 * other calls return promises that settle later. IsBusy, FacebookToken and Me expose the session's
 * state. SessionReset passes no arguments, so listeners re-read that state themselves.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Utility.Driver;
using System.Collections.Generic;
using System;
using SelneTia.CyleBex.Infrastructure.Facebook;

namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    public interface IFacebookClient
    {
        event Action SessionReset;
        bool IsInitialized { get; }
        IPromise Initialized { get; }
        bool IsBusy { get; }
        string FacebookToken { get; }
        IPromise<IFacebookUser> Me { get; }

        void Initialize(IFacebookApiConfiguration config, string appId = null);
        IPromise Login();
        IPromise<string> GetAppLink();
        IEnumerable<string> GetPermissions();
        /// <summary>
        /// Every text parameter defaults to an empty string rather than null, so a caller can leave
        /// out any of them.
        /// </summary>
        IPromise<string> ShowFacebookShareDialog(string url="", string title="", string description="", string photoUrl="");
        IPromise<IEnumerable<FacebookFriend>> GetFriends();
        IPromise ShowAppInvite(string appLink, string imageUrl = null);
        IPromise PostAppScore(int score);
        string GetProfileImageUrl(string userId);
        IPromise PostImage(string title, byte[] image);
        void Logout();
        void ScriptInject(ScriptedAsyncPayload payload);
    }
}
