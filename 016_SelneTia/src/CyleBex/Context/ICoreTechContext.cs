/*
 * Single read-only access point to the client's core services. It covers the application context,
 * network reachability, permissions, analytics, payments and live-ops, plus many integrations,
 * each exposed as a get-only interface property. Code that holds an ICoreTechContext reaches every
 * service through its property instead of locating each one separately. Adding a service means
 * adding a property here and implementing it in every class that implements this interface.
 * Several members are named by their full namespace instead of through a using directive, chiefly
 * the versioned ones such as Bonuses.v2, Game.v2, Jackpots.v2 and Missions.v2. This keeps the
 * version visible where the property is declared.
 */
using System.Runtime.CompilerServices;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.AgeVerification;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Crm;
using SelneTia.CyleBex.Integration.Device;
using SelneTia.CyleBex.Integration.Facebook;
using SelneTia.CyleBex.Integration.Faye;
using SelneTia.CyleBex.Integration.IntercomIO;
using SelneTia.CyleBex.Integration.Inventory;
using SelneTia.CyleBex.Integration.Loyalty;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.Payments;
using SelneTia.CyleBex.Integration.ProgressionMeter;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Rewards;
using SelneTia.CyleBex.Integration.Tournaments;
using SelneTia.CyleBex.Integration.Tracking.AppsFlyer;
using SelneTia.CyleBex.Integration.WebView;
using SelneTia.CyleBex.Integration.Zendesk;
using SelneTia.CyleBex.Integration.LiveOps;

namespace SelneTia.CyleBex.Context
{
    public interface ICoreTechContext
    {
        IApplicationContext App { get; }

		INetworkReachability NetworkReachability { get; }

        IPermissionsService Permissions { get; }

        IAnalyticsEventService AnalyticsEvents { get; }

        IAgeVerifier AgeVerifier { get; }

        /// <summary>
        /// Written with its full name because the v2 bonus service sits in a versioned namespace
        /// that has no using directive above.
        /// </summary>
        SelneTia.CyleBex.Integration.Bonuses.v2.IBonusService Bonuses { get; }

        ICrmService Crms { get; }

        IFacebookService Facebook { get; }

        IFayeService Faye { get; }
        
        SelneTia.CyleBex.Integration.Game.v2.IGameUpdateService GameUpdates { get; }

        IIntercomService Intercom { get; }

        SelneTia.CyleBex.Integration.Jackpots.v2.IJackpotsService Jackpots { get; }

        ILoyaltyService Loyalty { get; }

        SelneTia.CyleBex.Integration.Missions.v2.IMissionsService Missions { get; }

        ITournamentsService Tournaments { get; }

        IRewardsService Rewards { get; }

        IInventoryService Inventory { get; }

        INewRelicService NewRelic { get; }

        IPaymentsService Payments { get; }

        IProgressionMeterService ProgressionMeters { get; }

        SelneTia.CyleBex.Integration.IronSource.IIronSourceService IronSource { get; }

        IZendeskService Zendesk { get; }

        IAppsFlyerService AppsFlyer { get; }

        SelneTia.CyleBex.Integration.Downloader.IDownloaderService Downloader { get; }

        SelneTia.CyleBex.Integration.Assets.IAssetsService Assets { get; }

        SelneTia.CyleBex.Integration.Atlas.IAtlasService Atlas { get; }

        SelneTia.CyleBex.Integration.Routing.IDataRouterService Router { get; }

        SelneTia.CyleBex.Integration.User.IUserService User { get; }

        SelneTia.CyleBex.Integration.GDPR.IGDPRService GDPR { get; }

        SelneTia.CyleBex.Infrastructure.FileManagement.IFileManager FileManager { get; }

        SelneTia.CyleBex.Integration.Notifications.INotificationsService Notifications { get; }

        IWebViewService WebViews { get; }

        ILiveOpsService LiveOps { get; }

        /// <summary>
        /// Marked Obsolete without the error flag, so any reference to BreadcrumbLogger compiles
        /// with a warning carrying this message. Implementers must still supply the property,
        /// because it remains part of the interface.
        /// </summary>
        [System.Obsolete("This is now deprecated and will have no effect")]
        SelneTia.CyleBex.Core.Breadcrumb.IBreadcrumbLogger BreadcrumbLogger { get; }

        IExternalNavigationService ExternalNavigation { get; }

    }
}
