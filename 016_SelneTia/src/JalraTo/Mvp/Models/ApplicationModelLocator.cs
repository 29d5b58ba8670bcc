using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Environment;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Android;
using SelneTia.Framework.Mvp.Models.ApplicationConfiguration;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Facebook;
using SelneTia.Framework.Mvp.Models.Faye;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.Native;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Mvp.Models.Zendesk;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.JalraTo.Mvp.Models
{
    /// <summary>
    /// This class is where models are created and added to the ApplicationModelLocator instance
    /// </summary>
    public class ApplicationModelLocator : ModelLocator
    {
        /// <summary>
        /// ModelLocator must be constructed in this constructor
        /// </summary>
        public ApplicationModelLocator() : base()
        {
        }

        /// <summary>
        /// This function must fill ModelLocator with models.
        /// </summary>
        protected override void CreateModels()
        {
            // One flags object and one router wrapper are shared by every model registered below.
            IEnvironmentFlags environmentFlags = new EnvironmentFlags();
            DataRouterWrapper dataRouter = new DataRouterWrapper(GetCoreTechComponent<DataRouterComponent>());
            
            // The error model is created and added before the rest because each model below takes
            // it in its constructor.
            IErrorModel errorModel = new ErrorModel(this, dataRouter);
            AddModel(errorModel);
            
            // The models are added in this order. Any model that looks up another through the
            // locator while it is being constructed can only find models added above it.
            AddModel(new ApplicationConfigurationModel(this, dataRouter, errorModel));
            AddModel(new AnalyticsModel(this, dataRouter, errorModel));
            AddModel(new CashmanApplicationModel(this, dataRouter, errorModel));
            AddModel(new AndroidModel(this, dataRouter, errorModel));
            AddModel(new BonusModel(this, dataRouter, errorModel));
            AddModel(new FacebookModel(this, dataRouter, errorModel));
            AddModel(new CashmanGameModel(this, dataRouter, errorModel));
            AddModel(new JackpotsModel(this, dataRouter, errorModel));
            AddModel(new NativeModel(this, dataRouter, errorModel));
            AddModel(new NotificationModel(this, dataRouter, errorModel));
            // The wallet model is the only model here that also takes the environment flags.
            AddModel(new WalletModel(environmentFlags, this, dataRouter, errorModel));
            AddModel(new CashmanGdkModel(this, dataRouter, errorModel));
            AddModel(new PersistentStoreModel(this, dataRouter, errorModel));
            AddModel(new UserModel(this, dataRouter, errorModel));
            AddModel(new LocaleModel(this, dataRouter, errorModel));
            // This registers the Cashman subclass as the model for game package assets, so the
            // bundled-storage and CDN loading below is used for game packages.
            AddModel(new CashmanGdkAssetsModel(this, dataRouter, errorModel));
            AddModel(new ZendeskModel(this, dataRouter, errorModel));
            AddModel(new FayeModel(this, dataRouter, errorModel));
            AddModel(new LevelUpModel(this, dataRouter, errorModel));
        }
    }
}
