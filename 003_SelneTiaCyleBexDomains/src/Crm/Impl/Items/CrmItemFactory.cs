/*
 * Turns an incoming CRM into the matching item by testing its delivery method against known
 * interfaces in a fixed order. Image popups, interstitial ads and iframe popups become queued
 * items; special-offer banners become banner items; image tiles become tile items. The
 * remove-banner and remove-tile methods act at once on existing items. The constructed items
 * register themselves with their collections, so Create returns nothing and only logs what it
 * built. A method that matches no case produces a warning.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    internal static class CrmItemFactory
    {
        private const string LogMessage = "Received new Crm";

        public static void Create(ICrm crm, CrmManager manager, bool topPriority, ITime time, DateTime? shownTime = null)
        {
            // A null crm is ignored without logging anything.
            if (crm == null)
            {
                 return;
            }

            ICrmItem crmItem = null;
            // The first matching check wins when a delivery method implements several of these
            // interfaces.
            if (crm.DeliveryMethod is ICrmImagePopupDeliveryMethod)
            {
                crmItem = new CrmQueuedItem(crm, manager, typeof(ICrmImagePopupDeliveryMethod),
                                                    GetTargetType(crm), time, topPriority);
            }
            else if (crm.DeliveryMethod is ICrmDisplayInterstitialAdDeliveryMethod)
            {
                crmItem = new CrmQueuedItem(crm, manager, typeof(ICrmDisplayInterstitialAdDeliveryMethod),
                                                    GetTargetType(crm), time, topPriority);
            }
            else if (crm.DeliveryMethod is ICrmIframePopupDeliveryMethod)
            {
                crmItem = new CrmQueuedItem(crm, manager, typeof (ICrmIframePopupDeliveryMethod),
                                            GetTargetType(crm), time, topPriority);
            }
            else if (crm.DeliveryMethod is ICrmInLobbyImageSpecialOfferBannerDeliveryMethod)
            {
                // shownTime reaches only banner and tile items, while topPriority reaches only
                // queued items.
                crmItem = new CrmBannerItem(crm, manager, typeof(ICrmInLobbyImageSpecialOfferBannerDeliveryMethod),
                                                   GetTargetType(crm), time, shownTime);
            }
            else if (crm.DeliveryMethod is ICrmImageTileDeliveryMethod)
            {
                crmItem = new CrmTileItem(crm, manager, typeof(ICrmImageTileDeliveryMethod),
                                                  GetTargetType(crm), time, shownTime);
            }
            else if (crm.DeliveryMethod is ICrmRemoveBannerDeliveryMethod)
            {
                // The constructor does all the work; the object is only passed to the log.
                Log.Info(new CrmRemoveBannerItem(crm, manager), LogMessage);
            }
            else if (crm.DeliveryMethod is ICrmRemoveImageTileDeliveryMethod)
            {
                Log.Info(new CrmRemoveImageTileItem(crm, manager), LogMessage);
            }
            
            if (crmItem != null)
            {
                Log.Info(crmItem, LogMessage);
            }
            else
            {
                Log.Warn(manager, "Crm type is not supported");
            }
        }

        /// <summary>
        /// Returns the first matching interface from a fixed list and falls back to ICrmTarget. A
        /// null target matches none of the checks and also gets ICrmTarget. This method is called
        /// only after a delivery method has matched, so DeliveryMethod is non-null here.
        /// </summary>
        private static Type GetTargetType(ICrm crm)
        {
            var target = crm.DeliveryMethod.Target;

            if (target is ICrmBlankTarget)
            {
                return typeof(ICrmBlankTarget);
            }
            if (target is ICrmCatalogTarget)
            {
                return typeof(ICrmCatalogTarget);
            }
            if (target is ICrmCoinsTarget)
            {
                return typeof(ICrmCoinsTarget);
            }
            if (target is ICrmGameTarget)
            {
                return typeof(ICrmGameTarget);
            }
            if (target is ICrmProductTarget)
            {
                return typeof(ICrmProductTarget);
            }
            if (target is ICrmUrlTarget)
            {
                return typeof(ICrmUrlTarget);
            }
            if (target is ICrmAllocatedItemTarget)
            {
                return typeof(ICrmAllocatedItemTarget);
            }
            if (target is ICrmRateUsTarget)
            {
                return typeof(ICrmRateUsTarget);
            }
            if (target is ICrmPushNotificationsTarget)
            {
                return typeof(ICrmPushNotificationsTarget);
            }
            if (target is ICrmFacebookConnectTarget)
            {
                return typeof(ICrmFacebookConnectTarget);
            }
            // Because this check comes first, a target that implements both this interface and
            // ICrmUserProvidedDetailTarget maps to ICrmProvidedEmailTarget.
            if (target is ICrmProvidedEmailTarget)
            {
                return typeof(ICrmProvidedEmailTarget);
            }
            if (target is ICrmGameCategoryTarget)
            {
                return typeof(ICrmGameCategoryTarget);
            }
            // The item's data validation tests the target itself against this interface, so the
            // TargetType chosen here does not affect it.
            if (target is ICrmUserProvidedDetailTarget)
            {
                return typeof(ICrmUserProvidedDetailTarget);
            }
            if (target is ICrmShopTarget)
            {
                return typeof(ICrmShopTarget);
            }
            if (target is ICrmLoyaltyPointsTarget)
            {
                return typeof(ICrmLoyaltyPointsTarget);
            }
            if (target is ICrmLightningPointsTarget)
            {
                return typeof(ICrmLightningPointsTarget);
            }
            if (target is ICrmBadgeTarget)
            {
                return typeof(ICrmBadgeTarget);
            }
            if (target is ICrmMultipleTarget)
            {
                return typeof(ICrmMultipleTarget);
            }
            if (target is ICrmGameUiTarget)
            {
                return typeof(ICrmGameUiTarget);
            }
            if (target is ICrmAppSettingsTarget)
            {
                return typeof(ICrmAppSettingsTarget);
            }
            if (target is ICrmDisplayAdTarget)
            {
                return typeof(ICrmDisplayAdTarget);
            }
            if (target is ICrmCollectablesBoxTarget)
            {
                return typeof(ICrmCollectablesBoxTarget);
            }
            
            return typeof(ICrmTarget);
        }
    }
}
