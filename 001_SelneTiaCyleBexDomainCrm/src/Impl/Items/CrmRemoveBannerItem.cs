/*
 * Removes banners of the type that an offer names, doing all its work in the constructor.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Items
{
    /// <summary>
    /// Just a helper class 
    /// </summary>
    internal class CrmRemoveBannerItem
    {
        /// <summary>
        /// Throws for any other delivery method. Matching banners already on the client go through
        /// the manager's removal, while those not yet sent are closed directly through Closed.
        /// </summary>
        public CrmRemoveBannerItem(ICrm crm, CrmManager manager)
        {
            var toRemoveBannerMethod = crm.DeliveryMethod as ICrmRemoveBannerDeliveryMethod;

            if (toRemoveBannerMethod == null) throw new System.ArgumentException();

            // we need clone here as collection can be changed in items' actions
            var currentBannersCollection = new List<CrmItem>(manager.Store.BannersCollection);
            
            foreach (var bannerCrm in currentBannersCollection)
            {
                if (bannerCrm.DeliveryMethod.Type == toRemoveBannerMethod.BannerType)
                {
                    if (bannerCrm.IsOnTheClient)
                    {
                        manager.Remove(bannerCrm);
                    }
                    else
                    {
                        bannerCrm.Closed();
                    }
                }
            }

        }
    }
}
