/*
 * Turns an incoming offer into the item type its delivery method calls for, checking the methods
 * in a fixed order. Popups and promotion codes become queued items, in-lobby banners become banner
 * items and image tiles become tile items, while banner-removal offers act at once. The new item
 * is passed only as the log context, so the factory keeps no reference; queued and tile items
 * register with their collections in their own constructors. An offer that matches none of these,
 * including one with no delivery method, creates nothing.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Items
{
    internal static class CrmItemFactory
    {
        private const string DebugMessage = "Received new Crm";

        public static void Create(ICrm crm, CrmManager manager, bool topPriority)
        {
            if (crm.DeliveryMethod is ICrmImagePopupDeliveryMethod)
            {
                // Only queued items take topPriority; banner and tile items are built without it.
                Log.Debug(new CrmQueuedItem(crm, manager, typeof(ICrmImagePopupDeliveryMethod), GetTargetType(crm), topPriority), DebugMessage);
            }
            else if (crm.DeliveryMethod is ICrmImagePromotionCodeDeliveryMethod)
            {
                Log.Debug(new CrmQueuedItem(crm, manager, typeof(ICrmImagePromotionCodeDeliveryMethod), GetTargetType(crm), topPriority), DebugMessage);
            }
            else if (crm.DeliveryMethod is ICrmInLobbyImageSpecialOfferBannerDeliveryMethod)
            {
                Log.Debug(new CrmBannerItem(crm, manager, typeof(ICrmInLobbyImageSpecialOfferBannerDeliveryMethod), GetTargetType(crm)), DebugMessage);
            }
            else if (crm.DeliveryMethod is ICrmImageTileDeliveryMethod)
            {
                Log.Debug(new CrmTileItem(crm, manager, typeof(ICrmImageTileDeliveryMethod), GetTargetType(crm)), DebugMessage);
            }
            else if (crm.DeliveryMethod is ICrmRemoveBannerDeliveryMethod)
            {
                Log.Debug(new CrmRemoveBannerItem(crm, manager), DebugMessage);
            }
        }

        private static Type GetTargetType(ICrm crm)
        {
            // The first matching interface wins, so a target that implements several is classed by
            // the earliest check; a null or unknown target yields ICrmTarget.
            var target = crm.DeliveryMethod.Target;
            if (target is ICrmBlankTarget) return typeof(ICrmBlankTarget);
            if (target is ICrmCatalogTarget) return typeof(ICrmCatalogTarget);
            if (target is ICrmCoinsTarget) return typeof(ICrmCoinsTarget);
            if (target is ICrmGameTarget) return typeof(ICrmGameTarget);
            if (target is ICrmProductTarget) return typeof(ICrmProductTarget);
            if (target is ICrmUrlTarget) return typeof(ICrmUrlTarget);
            if (target is ICrmAllocatedItemTarget) return typeof(ICrmAllocatedItemTarget);
            if (target is ICrmRateUsTarget) return typeof(ICrmRateUsTarget);
            if (target is ICrmPushNotificationsTarget) return typeof(ICrmPushNotificationsTarget);
            if (target is ICrmFacebookConnectTarget) return typeof(ICrmFacebookConnectTarget);
            if (target is ICrmProvidedEmailTarget) return typeof(ICrmProvidedEmailTarget);
            if (target is ICrmGameCategoryTarget) return typeof(ICrmGameCategoryTarget);
            if (target is ICrmUserProvidedDetailTarget) return typeof(ICrmUserProvidedDetailTarget);
            return typeof(ICrmTarget);
        }
    }
}
