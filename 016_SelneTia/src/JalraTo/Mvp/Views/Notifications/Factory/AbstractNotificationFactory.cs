/*
 * Builds Notification objects from a prefab and an optional image fetched by URL through the
 * injected downloader. GenerateNotification asks LoadImage for a sprite, and whether loading
 * succeeds or fails it creates the notification, passes it to SetNotificationViewData and
 * dispatches it. Its promise is therefore only ever dispatched, with a null sprite when the image
 * could not be loaded. The model properties resolve through the locator on every read rather than
 * being cached.
 */
using System;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using SelneTia.JalraTo.Mvp.Models.Locale;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    public abstract class AbstractNotificationFactory : AbstractNotificationFactoryHelper
    {
        private readonly IDownloaderService _downloader;

        protected AbstractNotificationFactory(IModelLocator modelLocator, NotificationPrefabs prefabs, IDownloaderService downloader) : base(modelLocator, prefabs)
        {
            _downloader = downloader;
        }

        protected ICashmanFacebookModel FacebookModel { get { return Locator.Get<ICashmanFacebookModel>(); } }

        protected ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }

        protected ICashmanJackpotsModel JackpotsModel { get { return Locator.Get<ICashmanJackpotsModel>(); } }

        /// <summary>
        /// Both properties return 0 here; subclasses can override them.
        /// </summary>
        protected virtual int NotificationUserNameMaxLenghtChar { get { return 0; } }
        protected virtual int NotificationUserNameMaxLengthChar { get { return 0; } }

        /// <summary>
        /// onDismissCallback defaults to null and is passed unchanged into the Notification.
        /// </summary>
        protected IPromise<Notification> GenerateNotification(GameObject prefab, string resource, Action<Notification> onDismissCallback = null)
        {
            var promise = new Promise<Notification>();
            LoadImage(resource)
                .Then(sprite =>
                {
                    var notification = new Notification(prefab, sprite, onDismissCallback);
                    SetNotificationViewData(notification);
                    promise.Dispatch(notification);
                })
                .Fail(error =>
                {
                    var notification = new Notification(prefab, null, onDismissCallback);
                    SetNotificationViewData(notification);
                    promise.Dispatch(notification);
                });

            return promise;
        }

        protected IPromise<Sprite> LoadImage(string imageUrl)
        {
            var result = new Promise<Sprite>();

            // A null or empty URL fails at once, without starting a download.
            if(string.IsNullOrEmpty(imageUrl)) 
            {
                result.ReportFail(new ArgumentException("The parameter cannot be null or empty", "imageUrl"));
                return result;
            }

            var downloadHandler = new DownloadHandlerTexture();
            _downloader.Download(imageUrl, downloadHandler)
                .Then((IDownload download) =>
                {
                    if (downloadHandler != null && downloadHandler.texture != null)
                    {
                        var texture = downloadHandler.texture;
                        // The sprite covers the whole texture, so a 256x128 image gives a Rect of
                        // 0,0,256,128; the zero Vector2 puts the pivot at the bottom-left corner.
                        result.Dispatch(Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2()));
                    }
                    else
                    {
                        // A finished download with no texture is also reported as a failure, which
                        // GenerateNotification turns into a notification without a sprite.
                        result.ReportFail(new Exception("Unable to load image"));
                    }
                })
                .Fail(result.ReportFail);

            return result;
        }
    }
}
