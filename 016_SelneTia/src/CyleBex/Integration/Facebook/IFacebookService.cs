using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Facebook;

namespace SelneTia.CyleBex.Integration.Facebook
{
    /// <summary>
    /// Facebook login, profile and sharing calls; promise-returning members complete later, so
    /// callers should chain on them rather than read state at once.
    /// </summary>
    public interface IFacebookService
    {
        void OnApplicationFocus(bool focusStatus);
        IFacebookClient Client { get; }
        string FacebookToken { get; }
        bool IsSignedIn { get; }
        IPromise<IFacebookUser> Me { get; }
        /// <summary>
        /// Resolves once the service is ready; IsInitialized gives the same answer without waiting.
        /// </summary>
        IPromise Initialized { get; }
        bool IsInitialized { get; }
        bool IsBusy { get; }

        IPromise<IEnumerable<FacebookFriend>> GetFriends();
        string GetProfileImageUrl(string userId);
        /// <summary>
        /// Resolves with whether the login went through, so a declined login is a false result
        /// rather than a rejection.
        /// </summary>
        IPromise<bool> Login();
        IEnumerable<string> GetPermissions();
        void Logout();
        /// <summary>
        /// Logs out now, or at the client's next start when it is not started yet.
        /// </summary>
        IPromise LogoutCurrentUser();
        /// <summary>
        /// False where only the stand-in client runs, which has no session to end.
        /// </summary>
        bool IsFacebookLogoutSupported { get; }
        IPromise PostAppScore(int score);
        IPromise PostImage(string title, byte[] image);
        void ShowAppInvite(string appLink, string imageUrl);
        /// <summary>
        /// Resolves with a string result from the share dialog.
        /// </summary>
        IPromise<string> ShowFacebookShareDialog(string url, string title, string description, string photoUrl);
    }
}
