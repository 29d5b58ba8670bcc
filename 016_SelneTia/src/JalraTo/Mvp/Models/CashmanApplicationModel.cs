/*
 * ApplicationModel subclass whose only change is where a CDN asset-bundle url goes: it is
 * forwarded to the AssetModel found through the locator.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.JalraTo.Mvp.Models
{
    public class CashmanApplicationModel : ApplicationModel
    {
        public CashmanApplicationModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }
        
        protected override void ConfigureAssetBundleFromCDN(string url)
        {
            // The AssetModel is looked up on every call rather than cached.
            Locator.Get<AssetModel>().ConfigureAssetBundleFromCDN(url);
        }
    }
}
