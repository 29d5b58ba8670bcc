/*
 * Handles a remove-tile request in its constructor. After checking the delivery method and logging
 * receipt, it asks the tile collection for the first item matching the method's tile action id and
 * force-closes it, which removes the tile through the normal close path. If nothing matches, only
 * the receipt is logged.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    internal class CrmRemoveImageTileItem
    {
        private const string CrmRemovedTileEvent = "crm_removed";
        private const string CrmReceivedEvent = "crm_received";

        public CrmRemoveImageTileItem(ICrm crm, CrmManager manager)
        {
            var method = crm.DeliveryMethod as ICrmRemoveImageTileDeliveryMethod;
            if (method == null)
            {
                throw new ArgumentException();
            }

            if (manager.ActionLogger != null)
            {
                manager.ActionLogger.LogEvent(CrmReceivedEvent, crm.OfferId);
            }
            
            var collection = manager.Store.TilesCollection as Collections.CrmTilesCollection;

            CrmItem item;
            if ((manager != null) && collection.TryGetFirstItemLikeOfferId(method.TileActionId, out item))
            {
                item.ForcedClosed();
            }
        }
    }
}
