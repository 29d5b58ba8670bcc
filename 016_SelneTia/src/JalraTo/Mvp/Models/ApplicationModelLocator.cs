/*
 * Builds every model the application uses and registers it with the model locator in a fixed
 * order. A shared environment-flags object, a data router wrapping a core component and one error
 * model are made first. The models with no constructor arguments come next, then the models whose
 * constructors take the locator itself, the router and that error model. Some bare type names in
 * the last group match names in the first, but the first group qualifies them with a namespace, so
 * they are different types.
 */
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
            // One EnvironmentFlags instance is passed to both wallet models, so they read the same
            // flags.
            IEnvironmentFlags environmentFlags = new EnvironmentFlags();
            // The router wraps the DataRouterComponent fetched from the core components; the same
            // wrapper goes to every model in the last group.
            DataRouterWrapper dataRouter = new DataRouterWrapper(GetCoreTechComponent<DataRouterComponent>());
            
            // Created before the other models because each model in the last group takes it as a
            // constructor argument; it is also registered here as a model in its own right.
            IErrorModel errorModel = new ErrorModel(this, dataRouter);
            AddModel(errorModel);

            // The Cashman models the presenters ask for. They are added before the older models
            // below, so where both implement the same interface the lookup finds these first.
            AddModel(new Message.CashmanErrorModel());
            AddModel(new Application.CashmanApplicationModel());
            AddModel(new ApplicationFlowModel());
            AddModel(new CashmanPersistentStoreModel());
            AddModel(new Analytics.CashmanAnalyticsModel());
            AddModel(new CashmanEventLogger.CashmanEventLoggerModel());
            AddModel(new CashmanAbTest.CashmanAbTestModel());
            AddModel(new SelneTia.JalraTo.Data.DeviceInformation.CustomDeviceSpecificationModel());
            AddModel(new Assets.AssetModel());
            AddModel(new CashmanNativeModel());
            AddModel(new CashmanNativeDialogModel());
            AddModel(new Android.AndroidModel());
            AddModel(new User.CashmanUserModel());
            // The only model in the first group given a constructor argument, the shared flags.
            AddModel(new Wallet.CashmanWalletModel(environmentFlags));
            // global:: is needed because JalraTo inside this namespace would otherwise resolve to
            // SelneTia.JalraTo.
            AddModel(new global::JalraTo.Mvp.Models.Bonus.CashmanBonusModel());
            AddModel(new Rewards.CashmanRewardsModel());
            AddModel(new CashmanFacebookModel());
            AddModel(new SelneTia.Framework.Mvp.Models.Faye.Impl.FayeModel());
            AddModel(new Locale.CashmanLocaleModel());
            AddModel(new SelneTia.Framework.Mvp.Models.Level.Impl.LevelModel());
            AddModel(new global::JalraTo.Mvp.Models.LevelUp.CashmanLevelUpModel());
            AddModel(new Game.CashmanGameModel());
            AddModel(new Game.CashmanGameConfigurationModel());
            AddModel(new Game.CashmanGameAssetsModel());
            AddModel(new global::JalraTo.Mvp.Models.GDK.CashmanGdkModel());
            AddModel(new SelneTia.Framework.Mvp.Models.Game.Impl.GameServerModel());
            AddModel(new SelneTia.Framework.Mvp.Models.Game.Service.Impl.DownloadAssetService());
            AddModel(new SelneTia.Framework.Mvp.Models.Game.Service.Impl.UnzipAssetService());
            AddModel(new SelneTia.Framework.Mvp.Models.Game.Service.Impl.RecoveryAssetService());
            AddModel(new SelneTia.Framework.Mvp.Models.Game.Service.Impl.DeleteAssetService());
            AddModel(new Jackpots.Impl.CashmanJackpotsModel());
            AddModel(new SelneTia.Framework.Mvp.Models.LiveOps.Impl.LiveOpsModel());
            AddModel(new SelneTia.Framework.Mvp.Models.LiveOps.Impl.LiveOpsEndLocationModel());
            AddModel(new Crms.CashmanCrmModel());
            AddModel(new Crms.CashmanCrmBannerModel());
            AddModel(new Collectables.Impl.CashmanCollectablesModel());
            AddModel(new SelneTia.Cashman.Models.Missions.CashmanMissionsModel());
            AddModel(new SelneTia.Cashman.Models.PiggyBank.CashmanPiggyBankModel());
            AddModel(new Notifications.CashmanNotificationsModel());
            AddModel(new Actions.ActionsModel());
            AddModel(new GDPR.GDPRModel());
            AddModel(new Permissions.CashmanPermissionsModel());
            AddModel(new IronSource.CashmanIronSourceModel());
            AddModel(new CashmanCameraAnimation.CashmanCameraAnimationModel());
            AddModel(new Audio.CashmanAudioModel());
            AddModel(new SelneTia.Framework.Mvp.Models.Loyalty.Impl.LoyaltyModel());
            AddModel(new SelneTia.Framework.Mvp.Models.Intercom.Impl.IntercomModel());
            AddModel(new SelneTia.Framework.Mvp.Models.Zendesk.Impl.ZendeskModel());
            AddModel(new SelneTia.Framework.Mvp.Models.NewRelic.Impl.NewRelicModel());
            AddModel(new SelneTia.Framework.Mvp.Models.ImageDownloader.Impl.DownloadImageModel());
            
            // From here each constructor receives this locator, the shared router and the shared
            // error model; WalletModel also gets the flags first.
            AddModel(new ApplicationConfigurationModel(this, dataRouter, errorModel));
            AddModel(new AnalyticsModel(this, dataRouter, errorModel));
            // This bare CashmanApplicationModel is the type declared in this namespace with a
            // three-argument constructor, not Application.CashmanApplicationModel added earlier.
            AddModel(new CashmanApplicationModel(this, dataRouter, errorModel));
            AddModel(new AndroidModel(this, dataRouter, errorModel));
            // BonusModel is the type the Facebook connect bonus debug command asks the locator
            // for.
            AddModel(new BonusModel(this, dataRouter, errorModel));
            AddModel(new FacebookModel(this, dataRouter, errorModel));
            // Likewise the bare CashmanGameModel here, not Game.CashmanGameModel.
            AddModel(new CashmanGameModel(this, dataRouter, errorModel));
            AddModel(new NativeModel(this, dataRouter, errorModel));
            AddModel(new NotificationModel(this, dataRouter, errorModel));
            AddModel(new WalletModel(environmentFlags, this, dataRouter, errorModel));
            // The CashmanGdkModel declared in this namespace, distinct from
            // global::JalraTo.Mvp.Models.GDK.CashmanGdkModel added above.
            AddModel(new CashmanGdkModel(this, dataRouter, errorModel));
            AddModel(new PersistentStoreModel(this, dataRouter, errorModel));
            AddModel(new UserModel(this, dataRouter, errorModel));
            AddModel(new LocaleModel(this, dataRouter, errorModel));
            // CashmanGdkAssetsModel from this namespace, a GdkAssetModel subclass.
            AddModel(new CashmanGdkAssetsModel(this, dataRouter, errorModel));
            AddModel(new DownloaderModel(this, dataRouter, errorModel));
            // ZendeskModel and FayeModel here are separate types from the Zendesk.Impl and
            // Faye.Impl models registered in the first group.
            AddModel(new ZendeskModel(this, dataRouter, errorModel));
            AddModel(new FayeModel(this, dataRouter, errorModel));
            // LevelUpModel is registered last; FakeLevelUpDebugCommand asks the locator for it by
            // this type.
            AddModel(new LevelUpModel(this, dataRouter, errorModel));
        }
    }
}
