/*
 * Binds an offer to the tiles collection, which it joins on construction, and follows that
 * collection's enable switch.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm.Impl.Collections;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Items
{
    internal class CrmTileItem : CrmItem
    {
        private readonly ICrmCollection _tilesCollection;

        public CrmTileItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType)
            : base(crm, manager, deliveryMethodType, targetType)
        {
            _tilesCollection = manager.Store.TilesCollection;

            _tilesCollection.Add(this);
        }

        protected override bool IsEnabled { get { return _tilesCollection.IsEnabled; } }

        protected override void SendToTheClient()
        {
            base.SendToTheClient();

            var imageTile = Crm.DeliveryMethod as ICrmImageTileDeliveryMethod;
            // An image tile with an Expiration leaves the client that many seconds after being
            // sent (60 means removal a minute later) unless it has already left. This timer starts
            // at sending, separate from the ExpirationTime set at creation.
            if (imageTile != null && Crm.Expiration > 0)
            {
                Manager.DeferredCall.Execute(TimeSpan.FromSeconds(Crm.Expiration.Value), () =>
                {
                    if (IsOnTheClient) Manager.Remove(this);
                });
            }
        }

        protected override void Suspend()
        {
            _tilesCollection.Suspend(this);
        }

        protected override void Remove()
        {            
            _tilesCollection.Remove(this);
            Dispose();
        }
    }
}
