/*
 * Sends the player from a CRM to the shop to pay for one product. The constructor picks the
 * product, takes the catalog and offer id from the live-ops end location, and packs them into the
 * payload. Navigation then fires the shop-entry trigger followed by the shop trigger.
 */
using System.Linq;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{
    class NavigateToProductPaymentAction : NavigateToGateAction
    {
        public NavigateToProductPaymentAction(ILiveOpsProductEndLocation productEndLocation, int? crmSelectedOptionIndex) 
        {
            // The product is resolved first, and GetProduct reads productEndLocation.CrmCatalog
            // directly.
            var product = GetProduct(productEndLocation, crmSelectedOptionIndex);
            
            var catalog = productEndLocation.CrmCatalog;
            
            var offerId = GetOfferId(productEndLocation);

            // Payload order is product, catalog, offer id; a null product from GetProduct is
            // stored as it is.
            Payload = Tuple.Create(product, catalog, offerId);

            Trigger = StateMachineEvents.Triggers.ShopEntry;
            
            NextTrigger = StateMachineEvents.Triggers.ToShop;   
        }        
        
        public override int Priority { get { return ActionsPriorities.Default; } }        
        
        private string GetOfferId(ILiveOpsProductEndLocation productEndLocation)
        {
            var offerId = string.Empty;            
            
            if (productEndLocation != null)
            {
                offerId = productEndLocation.OfferId;
            }
            else
            {
                Log.Warn(this, "Crm.EndLocation isn't of type ILiveOpsProductEndLocation: {0}", 
                    productEndLocation != null ? productEndLocation.GetType().ToString() : "null");
            }

            return offerId;
        }

        private IProduct GetProduct(ILiveOpsProductEndLocation productEndLocation, int? crmSelectedOptionIndex)
        {
            var products = productEndLocation.CrmCatalog.Products;

            IProduct product = null;

            var productCount = products.Count();
            
            Log.Info(this, "Recieved catalog with {0} products: {1}", productCount, string.Join(", ", products.Select(p=>p.Description).ToArray()));
            
            // A single-product catalog ignores the option index. With several products the index
            // picks by position, e.g. three products and index 1 give the second.
            if (productCount == 1)
            {
                product = products.First();
            }
            else
            {
                // For several products and no index, an error is logged and null is returned.
                if (!crmSelectedOptionIndex.HasValue)
                {
                    Log.Error(this, "A selected option must be set before handling Catalog which contains more than one product!!");
                }
                else
                {
                    // ElementAt throws ArgumentOutOfRangeException when the index is past the end,
                    // e.g. index 3 in a three-product catalog.
                    product = products.ElementAt(crmSelectedOptionIndex.Value);
                }
            }

            return product;
        }
    }
}
