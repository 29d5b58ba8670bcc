/*
 * Implements the Facebook client contract without contacting Facebook, so every call finishes at
 * once with a fixed outcome. The two promises are settled in the constructor: Me is already failed
 * and Initialized is already dispatched. Login is the one request that fails. Sharing, app links,
 * friends, invites, scores and image posts resolve successfully with empty or default values.
 * Logout and ScriptInject do nothing, and the settable properties only hold whatever callers
 * assign.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Utility.Driver;

namespace SelneTia.CyleBex.Infrastructure.Facebook.Impl
{
  internal class FacebookClientStub : IFacebookClient
  {
    /// <summary>
    /// Both promises are settled before the constructor returns, so they never change afterwards.
    /// IsInitialized is not touched here and stays false unless a caller sets it.
    /// </summary>
    public FacebookClientStub()
    {
      this.Me = new Promise<IFacebookUser>();
      this.Me.ReportFail(new Exception("FacebookStub has no Me"));
      this.Initialized = new Promise();
      this.Initialized.Dispatch();
    }

    public event Action SessionReset;

    public event Action OnSessionRevalidated;

    public bool IsInitialized { get; set; }

    public IPromise Initialized { get; set; }

    public bool WasSessionInvalidated { get; set; }

    public bool IsBusy { get; set; }

    public string FacebookToken { get; set; }

    public IPromise<IFacebookUser> Me { get; set; }

    /// <summary>
    /// Only logs. The config and appId are ignored, and neither IsInitialized nor Initialized
    /// changes.
    /// </summary>
    public void Initialize(IFacebookApiConfiguration config, string appId = null)
    {
      Log.Debug(this, "FacebookClientStub initialized");
    }

    /// <summary>
    /// Returns a new promise that has already failed, so a login never succeeds through this class.
    /// </summary>
    public IPromise Login()
    {
      Promise promise = new Promise();
      promise.ReportFail(new Exception("Facebook is not supported in Editor"));
      return promise;
    }

    /// <summary>
    /// Resolves with an empty string instead of failing, so callers take the success path with no
    /// link.
    /// </summary>
    public IPromise<string> GetAppLink()
    {
      Promise<string> promise = new Promise<string>();
      promise.Dispatch(string.Empty);
      return promise;
    }

    public IEnumerable<string> GetPermissions()
    {
      return new string[0];
    }

    public IPromise<string> ShowFacebookShareDialog(
      string url = "",
      string title = "",
      string description = "",
      string photoUrl = "")
    {
      Promise<string> promise = new Promise<string>();
      promise.Dispatch(string.Empty);
      return promise;
    }

    /// <summary>
    /// Resolves with an empty array, so callers can iterate the result without a null check.
    /// </summary>
    public IPromise<IEnumerable<FacebookFriend>> GetFriends()
    {
      Promise<IEnumerable<FacebookFriend>> promise = new Promise<IEnumerable<FacebookFriend>>();
      promise.Dispatch(new FacebookFriend[0]);
      return promise;
    }

    public IPromise ShowAppInvite(string appLink, string imageUrl = null)
    {
      Promise promise = new Promise();
      promise.Dispatch();
      return promise;
    }

    public IPromise PostAppScore(int score)
    {
      Promise promise = new Promise();
      promise.Dispatch();
      return promise;
    }

    /// <summary>
    /// Returns an empty string for any userId, including null.
    /// </summary>
    public string GetProfileImageUrl(string userId)
    {
      return string.Empty;
    }

    public IPromise PostImage(string title, byte[] image)
    {
      Promise promise = new Promise();
      promise.Dispatch();
      return promise;
    }

    /// <summary>
    /// FacebookToken, Me and the other properties keep their current values.
    /// </summary>
    public void Logout()
    {
    }

    public void ScriptInject(ScriptedAsyncPayload payload)
    {
    }
  }
}
