/*
 * Describes a delivered collectables box, holding the album, box tier and source it was given.
 * Unlike the other notification types it does not derive from AbstractCashmanNotification, so its
 * constructor sets PolicyType to CollectablesPolicy itself, pairing it with the collectables queue
 * registered in CashmanNotificationsModel.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Models.Notifications.Impl
{
    public class BoxDeliveryNotification : IBoxDeliveryNotification
    {
        private readonly IBoxTier _boxTier;
        private readonly BoxSource _sourceType;
        private readonly IAlbum _album;

        public BoxDeliveryNotification(IAlbum album, IBoxTier boxTier, BoxSource boxSourceType)
        {
            _album = album;
            _boxTier = boxTier;
            _sourceType = boxSourceType;
            PolicyType = CashmanNotificationPolicyTypes.CollectablesPolicy;
        }

        public IAlbum Album{get { return _album; }}

        public IBoxTier BoxTier{get { return _boxTier; }}

        public BoxSource SourceType { get { return _sourceType; } }

        public Enum PolicyType { get; private set; }
    }
}
