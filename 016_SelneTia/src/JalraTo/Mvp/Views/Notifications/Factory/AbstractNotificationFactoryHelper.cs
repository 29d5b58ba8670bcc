/*
 * Base for notification factories: it holds the model locator and the prefab set, creates hidden
 * prefab instances, and passes each notification to the view component on its prefab.
 * IsNotificationPrefabValid combines instantiation with checks, returning false and a failed
 * promise when the source is null or the new instance lacks a NotificationView.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Locale;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{ 
    public abstract class AbstractNotificationFactoryHelper
    {
        protected readonly NotificationPrefabs Prefabs;

        protected AbstractNotificationFactoryHelper(IModelLocator modelLocator, NotificationPrefabs prefabs)
        {
Locator = modelLocator;
Prefabs = prefabs;
        }

        protected IModelLocator Locator { get; set; }

        protected ICashmanLocaleModel LocaleModel { get { return Locator.Get<ICashmanLocaleModel>(); } }

        /// <summary>
        /// Throws ArgumentNullException for a null source; the copy is deactivated right after
        /// creation so it stays hidden until shown.
        /// </summary>
        protected GameObject InstantiatePrefab(GameObject source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var instance = Instantiator.Instantiate(source);
            instance.SetActive(false);
            
            return instance;
        }

        protected void SetNotificationViewData (Notification notification)
        {
            // Looks up the INotificationView on the notification's Prefab and throws when none is
            // found, so every prefab given to a Notification must carry one.
            var notificationView = notification.Prefab.GetComponent<INotificationView>();
            if (notificationView == null)
            {
                throw new ArgumentNullException("A notification was not able to find INotificationView");
            }
            notificationView.SetData(notification);
        }

        /// <summary>
        /// On true, prefab and notificationView are set and promise is a new unresolved one for the
        /// caller to dispatch; on false, promise has already failed with the logged message.
        /// </summary>
        protected bool IsNotificationPrefabValid (out IPromise<Notification> promise, out GameObject prefab, out NotificationView notificationView, GameObject prefabToInstantiate)
        {
            promise = new Promise<Notification>();

            if (prefabToInstantiate != null)
            {
                prefab = InstantiatePrefab(prefabToInstantiate);
                notificationView = prefab.GetComponent<NotificationView>();

                if (notificationView == null)
	            {
                    var message = "notification doesn't contain notificationview component";
                    Log.Warn(this, message);
                    promise.ReportFail(new Exception(message));
                    // In this case the inactive instance created above is still returned through
                    // prefab.
                    return false;
                }
                return true;
            }

            prefab = null;
            notificationView = null;

            var messageOutParameters = "notification prefabToInstanciate is null";
            Log.Warn(this, messageOutParameters);
            promise.ReportFail(new Exception(messageOutParameters));
            return false;
        }
    }
}
