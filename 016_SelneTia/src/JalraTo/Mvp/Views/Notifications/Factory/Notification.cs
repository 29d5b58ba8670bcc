using System;
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory.Utils;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    /// <summary>
    /// An instance holding a notification banner object, its avatar and its text, plus hooks for
    /// when it is shown and removed.
    /// </summary>
    public class Notification
    {
        public readonly GameObject Prefab;
        public readonly Sprite Image;
        public readonly bool IsEligibilityNotification;
        public readonly NotificationDetails Details;

        /// <summary>
        /// Win banner: Image may be null when the avatar failed to load.
        /// </summary>
        public Notification(GameObject prefab, Sprite image, NotificationDetails details)
        {
            Prefab = prefab;
            Image = image;
            Details = details;
            IsEligibilityNotification = false;
        }

        /// <summary>
        /// Banner built by the newer factories: the text is already set on its view;
        /// onDismissCallback hears of the notification when it is destroyed.
        /// </summary>
        public Notification(GameObject prefab, Sprite image, Action<Notification> onDismissCallback)
        {
            Prefab = prefab;
            Image = image;
            Details = null;
            IsEligibilityNotification = false;
            _onDismissCallback = onDismissCallback;
        }

        private readonly Action<Notification> _onDismissCallback;

        /// <summary>
        /// Eligibility or disabled banner: carries no image or details.
        /// </summary>
        public Notification(GameObject prefab)
        {
            Prefab = prefab;
            Image = null;
            Details = null;
            IsEligibilityNotification = true;
        }
            
        public event Action Created;
        public event Action Destroyed;

        /// <summary>
        /// Reparents with worldPositionStays false so the banner takes the parent's layout instead
        /// of keeping its world position.
        /// </summary>
        public void Create(Transform parent)
        {
            Prefab.transform.SetParent(parent, false);
            Prefab.SetActive(true);
            if (Created != null)
            {
                Created();
            }
        }

        /// <summary>
        /// Only raises Destroyed (then the dismiss callback); the GameObject itself is not destroyed here, so listeners own its
        /// cleanup.
        /// </summary>
        public void Destroy()
        {
            if (Destroyed != null)
            {
                Destroyed();
            }

            if (_onDismissCallback != null)
            {
                _onDismissCallback(this);
            }
        }
    }
}
