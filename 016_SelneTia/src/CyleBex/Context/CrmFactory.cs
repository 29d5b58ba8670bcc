/*
 * Builds the CRM service and, when a payments service is given, ties purchases to auto-removal of
 * special offers. CreateService keeps the router, CRM service and consumer extension in static
 * fields. The first configuration the router delivers registers the in-lobby special-offer banners
 * with the extension, and every configuration updates AutoRemoveSpecialOffer. A completed or
 * recovered purchase then consumes the waiting iframe popup offer only while that flag is true.
 */
using System;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Crm;
using SelneTia.CyleBex.Integration.Crm.Impl;
using SelneTia.CyleBex.Integration.Payments;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.FileSystem;

namespace SelneTia.CyleBex.Context
{
	internal class CrmFactory
	{
		static IDataRouterService _router;
		static ICrmService _crmService;
		static CrmOfferConsumerExtension _consumerExtension;								

		/// <summary>
		/// Stays false until a configuration arrives, so purchases made before then consume
		/// nothing.
		/// </summary>
		public static bool AutoRemoveSpecialOffer { get; private set; }
		
		public static ICrmService CreateService(IAtlasService atlas, IDataRouterService router, IPaymentsService payments, IDownloader downloader, 
		                                        ICrmAdsLoader adsLoader, IAnalyticsEventService analytics, ICrmIframeLoader crmIframeLoader, ITime time, string rootPath)
		{
			_router = router;

			CrmManager model = new CrmManager (time, new global::SelneTia.CyleBex.Integration.Crm.Impl.CrmCache (new FileFactory (), rootPath));
			// Kept as the process's CRM service, which the scene's CrmComponent reads, so one queue
			// takes each offer.
			_crmService = CoreTechSingleton.GetOrAddSingletonObject (() => new SelneTia.CyleBex.Integration.Crm.Impl.CrmService (model, atlas, router, downloader, adsLoader, crmIframeLoader, analytics));
			
			// The null check on the extension means the payment hooks and configuration
			// subscriptions are added once, however often CreateService runs.
			if (payments != null && _consumerExtension == null)
			{
				router.Subscribe<IConfiguration> (RegisterAutoRemoval);
				router.Subscribe<IConfiguration> ((IConfiguration config) => AutoRemoveSpecialOffer = config.AutoRemoveSpecialOffer);

				_consumerExtension = new CrmOfferConsumerExtension();
				payments.Purchased += (string product, string offer) => ConsumeSpecialOffer();
				payments.PurchaseRecovered += (string product) => ConsumeSpecialOffer();
			}

			return _crmService;
		}
		
		/// <summary>
		/// Unsubscribes itself first, so only the first configuration registers the shop, product
		/// and catalog target pairs; the configuration's contents are not read here.
		/// </summary>
		private static void RegisterAutoRemoval(IConfiguration configuration)
		{
			_router.Unsubscribe<IConfiguration> (RegisterAutoRemoval);
			
			RegisterAutoRemoval<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod, ICrmShopTarget> ();
			RegisterAutoRemoval<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod, ICrmProductTarget> ();
			RegisterAutoRemoval<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod, ICrmCatalogTarget> ();
		}

		static void RegisterAutoRemoval<TDeliveryMethod, TTarget> ()
			where TDeliveryMethod : ICrmDeliveryMethod 
			where TTarget : ICrmTarget
		{
			// An item arriving for this pair is handed to the extension to wait for a purchase;
			// removing any such item cancels the wait for the iframe popup type, whichever item it
			// was.
			_crmService.Subscribe<TDeliveryMethod, TTarget> ((crmItem) => _consumerExtension.WaitForConsumption (crmItem));
			_crmService.SubscribeToRemoving<TDeliveryMethod, TTarget> ((crmItem) => _consumerExtension.CancelWaiting (CrmDeliveryType.IframePopup));
		}

		static void ConsumeSpecialOffer()
		{
			if (AutoRemoveSpecialOffer)
			{
				_consumerExtension.ConsumeOffer (CrmDeliveryType.IframePopup);
			}
		}
	}
}
