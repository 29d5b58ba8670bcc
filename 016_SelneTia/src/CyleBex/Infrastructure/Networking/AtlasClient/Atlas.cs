/*
 * Holds the client's shared version and, once an init response arrives, gives each typed REST
 * connection its server endpoint. The static Version is shared by all instances. The Install and
 * Init overloads that take a version store it before calling their two-argument forms. Reading
 * Version before any value is set throws. RegisterUrls reads the settings block of an init
 * response and makes one SetUrl call per response type, so each closed RestConnection type keeps
 * its own URL.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public partial class Atlas : IAtlas
    {
        private const string InstallUrl = "/api/install";
        private const string InitUrl = "/api/init";

		/// <summary>
		/// Static, so a version set through one instance is seen by every instance; null means it
		/// is not set yet.
		/// </summary>
		private static string _version;

	    /// <summary>
	    /// The getter throws ArgumentException until a non-null value is assigned. The setter
	    /// accepts any value, including null, and a null makes the next read throw again.
	    /// </summary>
	    public static string Version
	    {
		    get
		    {
				if(_version != null) return _version;
				throw new ArgumentException("You must set the Atlas version with current application version");
		    }
		    set { _version = value; }
	    }

        /// <summary>
        /// Code outside this assembly can read it but not assign it.
        /// </summary>
        public string ApiToken { get; internal set; }
        public Atlas() { }

        /// <summary>
        /// Stores the version globally before the two-argument Install runs, so that call and any
        /// later read of Version see it. A null version makes the next Version read throw.
        /// </summary>
        public IPromise<IInstallData> Install(string host, string deviceId, string platform, string version)
        {
			Version = version;
            return Install(host, deviceId);
        }

        /// <summary>
        /// Each URL is built by plain string joining with no separator added: a BaseUrl of "a" and
        /// a SelectGameUrl of "/b" give "a/b". Settings and its Jackpots, Gdk, Crm and Geotracking
        /// blocks are read without null checks. If one of them is absent, a NullReferenceException
        /// is thrown partway through, and the connections set before that point keep their new
        /// URLs.
        /// </summary>
        private void RegisterUrls(AtlasHttpResponse<IInitData> response)
        {
            var baseUrl = response.Data.Settings.BaseUrl;

            RestConnection<AtlasHttpResponse<IAfterSpinUpdateData>>.SetUrl(baseUrl + response.Data.Settings.AfterSpinUpdateUrl);
            RestConnection<AtlasHttpResponse<ISelectedGameConfiguration>>.SetUrl(baseUrl + response.Data.Settings.SelectGameUrl);
            // Geotracking is the one endpoint used as given, without the base URL in front.
            RestConnection<EmptyAtlasHttpResponse<GeotrackingHttpRequest>>.SetUrl(response.Data.Settings.Geotracking.TrackUrl);
            RestConnection<AtlasHttpResponse<ITutorialSeenData>>.SetUrl(baseUrl + response.Data.Settings.TutorialSeenUrl);
            RestConnection<PaymentAtlasHttpResponse<IPaymentCreatedData>>.SetUrl(baseUrl + response.Data.Settings.CreatePaymentUrl);
            RestConnection<AtlasHttpResponse<ICatalogData>>.SetUrl(baseUrl + response.Data.Settings.PaymentsCatalogsUrl);
            RestConnection<PaymentAtlasHttpResponse<IPaymentsConsumedData>>.SetUrl(baseUrl + response.Data.Settings.ProcessUnconsumedPayments);
            RestConnection<EmptyAtlasHttpResponse<LogEventsHttpRequest>>.SetUrl(baseUrl + response.Data.Settings.LogEventsUrl);
            RestConnection<AtlasHttpResponse<IBonusesCollectedData>>.SetUrl(baseUrl + response.Data.Settings.CollectBonusesUrl);
            RestConnection<AtlasHttpResponse<IBonusesStatus>>.SetUrl(baseUrl + response.Data.Settings.BonusesStatusUrl);
            RestConnection<AtlasHttpResponse<IToggleSoundData>>.SetUrl(baseUrl + response.Data.Settings.ToggleSoundUrl);
            RestConnection<AtlasHttpResponse<ILeaderboard>>.SetUrl(baseUrl + response.Data.Settings.LeaderboardUrl);
            RestConnection<AtlasHttpResponse<IProcessedSpinData>>.SetUrl(baseUrl + response.Data.Settings.Gdk.ProcessSpinUrl);
            RestConnection<AtlasHttpResponse<IFacebookConnectedData>>.SetUrl(baseUrl + response.Data.Settings.FacebookApiConnectUrl);
            RestConnection<EmptyAtlasHttpResponse<SaveDeviceInfoHttpRequest>>.SetUrl(baseUrl + response.Data.Settings.ApiDeviceUrl);
            RestConnection<AtlasHttpResponse<IFavouriteGameAddedData>>.SetUrl(baseUrl + response.Data.Settings.SetFavouriteGameUrl);
            RestConnection<AtlasHttpResponse<IFavouriteGameRemovedData>>.SetUrl(baseUrl + response.Data.Settings.RemoveFavouriteGameUrl);
            RestConnection<AtlasHttpResponse<IPermissionsUpdatedData>>.SetUrl(baseUrl + response.Data.Settings.PermissionsUpdateUrl);
            RestConnection<EmptyAtlasHttpResponse<LogErrorHttpRequest>>.SetUrl(baseUrl + response.Data.Settings.LogErrorsUrl);
            RestConnection<AtlasHttpResponse<IMobilePayloadSentData>>.SetUrl(baseUrl + response.Data.Settings.MobilePayloadUrl);
            RestConnection<AtlasHttpResponse<IPlatformAccountDeactivatedData>>.SetUrl(baseUrl + response.Data.Settings.DeactivatePlatformAccountUrl);
            RestConnection<AtlasHttpResponse<ICrmActionLoggedData>>.SetUrl(baseUrl + response.Data.Settings.Crm.CrmActionUrl);
            RestConnection<AtlasHttpResponse<IPromotionTriggeredData>>.SetUrl(baseUrl + response.Data.Settings.Crm.PromotionUrl);
            RestConnection<AtlasHttpResponse<IBetPlacedData>>.SetUrl(baseUrl + response.Data.Settings.Gdk.PlaceBetUrl);
            RestConnection<AtlasHttpResponse<IBetSettledData>>.SetUrl(baseUrl + response.Data.Settings.Gdk.SettleBetUrl);

            //Jackpot urls
            RestConnection<AtlasHttpResponse<IJackpotsUpdate>>.SetUrl(baseUrl + response.Data.Settings.Jackpots.LoadJackpotsUrl);
            RestConnection<AtlasHttpResponse<IJackpotWinCollectedData>>.SetUrl(baseUrl + response.Data.Settings.Jackpots.JackpotsCollectCallUrl);
            RestConnection<AtlasHttpResponse<IJackpotsWinData>>.SetUrl(baseUrl + response.Data.Settings.Jackpots.JackpotWinUrl);

            // GameUpdates is the only optional block. When it is absent, the game-update
            // connection keeps whatever URL it had before.
            if (response.Data.Settings.GameUpdates != null)
            {
                RestConnection<AtlasHttpResponse<IGameUpdate>>.SetUrl(baseUrl + response.Data.Settings.GameUpdates.Url);
            }
        }

        /// <summary>
        /// Same pattern as Install: the version is stored before the two-argument Init runs.
        /// </summary>
        public IPromise<IInitData> Init(string host, string token, string platform, string version)
        {
			Version = version;
            return Init(host, token);
        }
    }
}
