/*
 * Represents a banner CRM item that registers itself with the store's banners collection when
 * constructed, and routes suspend and remove requests to that collection.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm.Impl.Collections;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Items
{
    internal class CrmBannerItem : CrmItem
    {
        private readonly ICrmCollection _bannersCollection;

        public CrmBannerItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType)
            : base(crm, manager, deliveryMethodType, targetType, false)
        {
            _bannersCollection = manager.Store.BannersCollection;
            // Runs after the base constructor, so the item is initialized before the collection
            // can show or suspend it.
            _bannersCollection.Add(this);
        }

        protected override bool IsEnabled
        {
            get
            {
                return _bannersCollection.IsEnabled;
            }
        }

        protected override void SendToTheClient()
        {
            base.SendToTheClient();
            var crm = Crm.DeliveryMethod as ICrmInLobbyImageSpecialOfferBannerDeliveryMethod;

            // Only in-lobby image special-offer banners with a positive Expiration get a removal
            // timer; Expiration 60 schedules the check 60 seconds after sending, and removal
            // listeners fire only if the item is still on the client at that time.
            if (crm != null && Crm.Expiration > 0)
            {
                Manager.DeferredCall.Execute(TimeSpan.FromSeconds(Crm.Expiration.Value), () =>
                {
                    if (IsOnTheClient)
                    {
                        Manager.Remove(this);
                    }
                });
            }
        }

        protected override void Suspend()
        {
            _bannersCollection.Suspend(this);
        }

        protected override void Remove()
        {
            _bannersCollection.Remove(this);
            Dispose();
        }
    }
}
