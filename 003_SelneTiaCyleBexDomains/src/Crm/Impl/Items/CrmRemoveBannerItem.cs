/*
 * Handles a remove-banner request entirely in its constructor. It checks the delivery method, logs
 * the request as received, then force-closes the first banner whose delivery type matches the
 * requested one, so each request closes at most one banner.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    internal class CrmRemoveBannerItem
    {
        private const string CrmReceivedEvent = "crm_received";

        public CrmRemoveBannerItem(ICrm crm, CrmManager manager)
        {
            var method = crm.DeliveryMethod as ICrmRemoveBannerDeliveryMethod;
            if (method == null)
            {
                throw new ArgumentException("Delivery method is not a remove banner delivery method " + crm.DeliveryMethod);
            }

            if (manager.ActionLogger != null)
            {
                manager.ActionLogger.LogEvent(CrmReceivedEvent, crm.OfferId);
            }

            RemoveBannerOfType(method.BannerType, manager);
        }

        private void RemoveBannerOfType(CrmDeliveryType type, CrmManager manager)
        {
            // Iterates over a copy because ForcedClosed removes the item from the collection being
            // walked.
            foreach (var item in new System.Collections.Generic.List<CrmItem>(manager.Store.BannersCollection))
            {
                if (item.DeliveryMethod.Type == type)
                {
                    item.ForcedClosed();
                    return;
                }
            }
        }
    }
}
