/*
 * Turns a box delivery push into a box delivery notification, but only if the push's album is
 * still the current album. In either case the action completes at once. IsPersistent is true, and
 * the locator must be set before execution.
 */
using System.Linq;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Notifications.Impl;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Collectables;
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete
{
    public class DispatchBoxDeliveriesNotificationAction : AbstractAction, ILocatorDependentAction
    {
        private readonly IBoxDeliveryFayePush _boxDeliveryFayePush;
        private IModelLocator _locator;

        private bool _isPersistent;

        private ICollectablesModel _collectablesModel;
        
        public DispatchBoxDeliveriesNotificationAction(IBoxDeliveryFayePush boxDeliveryFayePush)
        {
            _boxDeliveryFayePush = boxDeliveryFayePush;
        }

        public IModelLocator Locator
        {
            set { _locator = value; }
        }

        public override bool IsPersistent { get { return true; } }
        
        private ICashmanCollectablesModel CollectablesModel { get { return _locator.Get<ICashmanCollectablesModel>(); } }
        private INotificationsModel NotificationsModel { get { return _locator.Get<INotificationsModel>(); } }

        public override int Priority { get { return ActionsPriorities.Default; } }

        /// <summary>
        /// False when there is no current album or its id differs, e.g. a push for album 5 while
        /// album 6 is current.
        /// </summary>
        private bool IsDeliveryStillValid
        {
            get
            {
                return CollectablesModel.CurrentAlbum.Value != null &&
                       CollectablesModel.CurrentAlbum.Value.Id == _boxDeliveryFayePush.AlbumId;
            }
        }
        
       
        public override void InternalExecute()
        {
            if (IsDeliveryStillValid)
            {
                var album = CollectablesModel.CurrentAlbum.Value;

                // FirstOrDefault yields null when the album has no tier with the pushed id, and
                // that null goes into the notification.
                var boxTier = album.BoxTiers.FirstOrDefault(tier => tier.Id == _boxDeliveryFayePush.TierId);

                var notification = new BoxDeliveryNotification(album, boxTier, _boxDeliveryFayePush.BoxSourceType);
                NotificationsModel.Queue(notification);     
            }

            // Completion does not depend on the validity check, so a push for another album
            // completes without any notification.
            Complete();
        }
    }
}
