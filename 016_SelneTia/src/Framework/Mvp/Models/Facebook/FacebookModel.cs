/*
 * Exposes the signed-in Facebook user's name, id and profile image as bindable properties, and
 * forwards sign-in, logout and sharing to the Facebook component. Init fills the name fields with
 * placeholders, then requests the profile. When that profile arrives, the fields are overwritten
 * and the large profile image is downloaded into UserImage. The downloader and Facebook components
 * are looked up through the locator on first use and cached. Private helpers reach the
 * application, bonus and level-up models through the same locator.
 */
using System;
using JetBrains.Annotations;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Integration.Facebook;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.Framework.Mvp.Models.Facebook
{
    public partial class FacebookModel : Model, IFacebookModel
    {
        private DownloaderComponent _downloaderComponent;
        private FacebookComponent _facebookComponent;

        /// <summary>
        /// Set from the boolean that the Facebook login promise resolves with.
        /// </summary>
        private bool _haveAccountsBeenMerged;

        public FacebookModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }

        /// <summary>
        /// The placeholders show until the Me promise resolves in RefreshMeData.
        /// </summary>
        protected override void Init()
        {
            _userFirstName.Value = "No";
            _userLastName.Value = "Name";
            _userName.Value = "No Name";
            RefreshMeData();
        }

        private IPromise Startup()
        {
            return Locator.Get<IApplicationModel>().Startup();
        }

        private IPromise<IBonusesStatus> RefreshBonusStatus()
        {
            return Locator.Get<IBonusModel>().RefreshBonusStatus();
        }

        private void ForceLevelUpdate()
        {
            Locator.Get<ILevelUpModel>().ForceLevelUpdate();
        }

        private readonly MutableBindableProperty<Texture> _userImage = new MutableBindableProperty<Texture>();
        public BindableProperty<Texture> UserImage => _userImage;

        private readonly MutableBindableProperty<string> _userFirstName = new MutableBindableProperty<string>();
        public BindableProperty<string> UserFirstName => _userFirstName;

        private readonly MutableBindableProperty<string> _userName = new MutableBindableProperty<string>();
        public BindableProperty<string> UserName => _userName;

        private readonly MutableBindableProperty<string> _userLastName = new MutableBindableProperty<string>();
        public BindableProperty<string> UserLastName => _userLastName;

        private readonly MutableBindableProperty<string> _userId = new MutableBindableProperty<string>();
        public BindableProperty<string> UserId => _userId;

        /// <summary>
        /// The cached component is reused while it tests true. Otherwise the locator is asked again
        /// and the result is stored.
        /// </summary>
        protected DownloaderComponent DownloaderComponent => _downloaderComponent ? _downloaderComponent : _downloaderComponent = Locator.GetCoreTechComponent<DownloaderComponent>();

        public FacebookComponent FacebookApi => _facebookComponent ? _facebookComponent : _facebookComponent = Locator.GetCoreTechComponent<FacebookComponent>();

        public bool IsInitialized => FacebookApi.IsInitialized;

        public bool IsSignedIn => FacebookApi.IsSignedIn;

        public IPromise Initialized => FacebookApi.Initialized;

        public IPromise SignIn()
        {
            return AutomaticSignIn();
        }

        /// <summary>
        /// Adapts the typed login promise into an untyped one. The merge flag is stored before
        /// Dispatch, so continuations already see it; login failures are forwarded with their
        /// exception.
        /// </summary>
        private IPromise FacebookLogin()
        {
            var promise = new Promise();
            FacebookApi.Login().Then(this.Lambda<bool>(haveAccountsBeenMerged =>
            {
                Log.Warn(this, "FacebookLogin success, haveAccountsBeenMerged: " + haveAccountsBeenMerged);
                _haveAccountsBeenMerged = haveAccountsBeenMerged;
                promise.Dispatch();
            })).Fail(this.Lambda<Exception>(ex => promise.ReportFail(ex)));
            return promise;
        }

        /// <summary>
        /// Forces a level update, then returns a promise that is already dispatched, so chained
        /// steps continue at once.
        /// </summary>
        private IPromise RefreshData()
        {
            var promise = new Promise();
            ForceLevelUpdate();
            promise.Dispatch();
            return promise;
        }

        /// <summary>
        /// When the profile resolves, the image download starts first and the four text fields are
        /// then set from it.
        /// </summary>
        public void RefreshMeData()
        {
            FacebookApi.Me.Then(this.Lambda<IFacebookUser>(me =>
            {
                UpdateUserImageFromUrl(me.LargeProfileImageUrl);
                _userFirstName.Set(me.FirstName);
                _userLastName.Set(me.LastName);
                _userName.Set(me.Name);
                _userId.Set(me.Id);
            }));
        }

        public void LogOut()
        {
            FacebookApi.Logout();
        }

        /// <summary>
        /// Only the link, title, description and image URL reach the share dialog. Caption,
        /// message, actions and event type are not passed.
        /// </summary>
        public void ShareToWall([NotNull] FacebookPost post)
        {
            FacebookApi.ShowFacebookShareDialog(post.Link, post.Title, post.Description, post.ImgURL);
        }

        /// <summary>
        /// The handler is created here and read back from the finished download. A failed download
        /// is only logged, and UserImage keeps its previous texture.
        /// </summary>
        private void UpdateUserImageFromUrl(string userImageUrl)
        {
            Log.Info(this, "Downloading new user image from " + userImageUrl);
            var handler = new DownloadHandlerTexture();
            DownloaderComponent.Download(userImageUrl, handler).Then(this.Lambda<IDownload>(download =>
                {
                    var texDownload = download.Handler as DownloadHandlerTexture;
                    if (texDownload != null)
                    {
                        _userImage.Set(texDownload.texture);
                        Log.Info(this, "Succesfully updated the user image");
                    }
                    else
                    {
                        Log.Error(this, "download.Handler should have been a DownloadHandlerTexture");
                    }
                })).Fail(this.Lambda<Exception>(error => { Log.Info(this, "Failed to download user image from " + userImageUrl); }
                ));
        }
    }
}
