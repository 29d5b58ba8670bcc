/*
 * Routes CRM messages from the data router into a manager built from the first configuration that
 * carries a Crm section, then forwards each public CRM call to that manager. The constructor
 * subscribes three handlers. Configuration builds the manager, plain CRM messages are added at
 * normal priority, and promotion messages are added at top priority. Until the manager exists,
 * each forwarding member does nothing and each flag reads false, so early calls are dropped rather
 * than queued. The nested classes adapt shared services to the manager's interfaces: deferred
 * execution, analytics logging and asset downloads into in-memory streams.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Infrastructure.Utility;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using System;
using System.Collections.Generic;
using System.IO;

namespace SelneTia.CyleBex.Integration.Crm.Impl
{
    internal partial class CrmService : ICrmManager, ICrmService
    {
        /// <summary>
        /// Null until OnConfiguration builds it; every member below checks for null first, so
        /// nothing reaches a manager before configuration.
        /// </summary>
        private ICrmManager _manager;

        private readonly IAtlasService _atlas;
        private readonly IDownloader _downloader;

        public CrmService(IAtlasService atlas, IDataRouterService router, IDownloader downloader)
        {
            _atlas = atlas;
            _downloader = downloader;

            // The handlers are registered at construction, so a configuration or CRM message
            // published before this object exists never reaches it.
            router.Subscribe<IConfiguration>(OnConfiguration);
            router.Subscribe<ICrm>(AddCrm);
            router.Subscribe<IPromotionCrm>(AddPromotionCrm);
        }

        private void OnConfiguration(IConfiguration config)
        {
            // Configurations without a Crm section are ignored, and once the manager exists later
            // configurations neither rebuild nor reconfigure it. When _model is set, _manager
            // stays null, so each later Crm configuration goes to ConfigureModel again.
            if (config.Crm == null || _manager != null)
                return;

            // A service built on a model configures that model instead.
            if (_model != null)
            {
                ConfigureModel(config);
                return;
            }

            // The manager gets the configured queue limit, interval and availability, plus
            // adapters wrapping the downloader and atlas service taken in the constructor.
            _manager = new CrmManager(new CrmConfiguration
            {
                QueueLimit = config.Crm.MaxCrmQueue,
                Interval = config.Crm.IntervalTime,
                AvailableFor = config.Crm.AvailableFor,
                AssetDownloader = new AssetDownloader(_downloader),
                ActionLogger = new ActionLogger(_atlas),
                DeferredCall = new DeferredCall()
            });
        }

        public bool IsEnabled
        {
            // Reads false before configuration; the setter drops the value then, so a flag set too
            // early must be set again once the manager exists.
            get { return _manager == null ? false : _manager.IsEnabled; }
            set
            {
                if (_manager != null)
                    _manager.IsEnabled = value;
            }
        }

        public bool IsQueueEnabled
        {
            get { return _manager == null ? false : _manager.IsQueueEnabled; }
            set
            {
                if (_manager != null)
                    _manager.IsQueueEnabled = value;
            }
        }

        public bool IsBannersCollectionEnabled
        {
            get { return _manager == null ? false : _manager.IsBannersCollectionEnabled; }
            set
            {
                if (_manager != null)
                    _manager.IsBannersCollectionEnabled = value;
            }
        }

        public bool IsTilesCollectionEnabled
        {
            get { return _manager == null ? false : _manager.IsTilesCollectionEnabled; }
            set
            {
                if (_manager != null)
                    _manager.IsTilesCollectionEnabled = value;
            }
        }

        /// <summary>
        /// A CRM goes to the manager and to a configured model independently. For example, with
        /// only a configured model it reaches the model alone, and with neither it is dropped.
        /// </summary>
        public void Add(ICrm crm, bool topPriority = false)
        {
            if (_manager != null)
                _manager.Add(crm, topPriority);
            if (_model != null && _model.IsConfigured)
                _model.Add(crm, topPriority);
        }

        private void AddCrm(ICrm crm)
        {
            Add(crm);
        }

        private void AddPromotionCrm(IPromotionCrm promotionCrm)
        {
            // Promotion CRMs are added with topPriority true, while AddCrm uses the default false.
            Add(promotionCrm.Crm, true);
        }

        /// <summary>
        /// Listeners registered before configuration are not kept, so they must subscribe again
        /// after the manager exists to receive items.
        /// </summary>
        public void Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) where TDeliveryMethod : ICrmDeliveryMethod where TTarget : ICrmTarget
        {
            if (_manager != null)
                _manager.Subscribe<TDeliveryMethod, TTarget>(listener);
        }

        public void Unsubscribe<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod
        {
            if (_manager != null)
                _manager.Unsubscribe<TDeliveryMethod>();
        }

        public void Unsubscribe(Action<ICrmItem> listener)
        {
            if (_manager != null)
                _manager.Unsubscribe(listener);
        }

        public void Unsubscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) where TDeliveryMethod : ICrmDeliveryMethod where TTarget : ICrmTarget
        {
            if (_manager != null)
                _manager.Unsubscribe<TDeliveryMethod, TTarget>(listener);
        }

        public void SubscribeToRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) where TDeliveryMethod : ICrmDeliveryMethod where TTarget : ICrmTarget
        {
            if (_manager != null)
                _manager.SubscribeToRemoving<TDeliveryMethod, TTarget>(listener);
        }

        public void UnsubscribeFromRemoving<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod
        {
            if (_manager != null)
                _manager.UnsubscribeFromRemoving<TDeliveryMethod>();
        }

        public void UnsubscribeFromRemoving(Action<ICrmItem> listener)
        {
            if (_manager != null)
                _manager.UnsubscribeFromRemoving(listener);
        }

        public void UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) where TDeliveryMethod : ICrmDeliveryMethod where TTarget : ICrmTarget
        {
            if (_manager != null)
                _manager.UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(listener);
        }

        /// <summary>
        /// The pending flags stay false until a manager exists, whatever CRM messages arrived
        /// before it.
        /// </summary>
        public bool IsBannerCrmPending
        {
            get { return _manager != null && _manager.IsBannerCrmPending; }
        }

        public bool IsQueuedCrmPending
        {
            get { return _manager != null && _manager.IsQueuedCrmPending; }
        }

        public bool IsTileCrmPending
        {
            get { return _manager != null && _manager.IsTileCrmPending; }
        }

        /// <summary>
        /// Implements both interface versions so one instance can serve either CRM namespace; the
        /// delay and action pass unchanged to StaticDeferredCall.
        /// </summary>
        private class DeferredCall : ICrmDeferredCall, Domains.Crm.ICrmDeferredCall
        {
            public void Execute(TimeSpan time, Action action)
            {
                StaticDeferredCall.Execute(time, action);
            }
        }

        private partial class ActionLogger : ICrmActionLogger, Domains.Crm.ICrmActionLogger
        {
            private readonly IAtlasService _atlas;

            public ActionLogger(IAtlasService atlas)
            {
                _atlas = atlas;
            }

            /// <summary>
            /// Sends the event type with the offer id under the "offer_id" key. The offer id
            /// defaults to null, and the caller gets the sending promise back.
            /// </summary>
            public Core.Promises.IPromise LogEvent(string eventType, string offerId = null)
            {
                // The analytics service of the context, when one was given, sends it.
                if (_analytics != null)
                    return _analytics.SendAnalyticsEvent(eventType, "offer_id", offerId);
                // Used when no analytics service is set on this logger.
                return AnalyticsEventService.SendAnalyticsEvent(eventType, "offer_id", offerId);
            }
        }

        private partial class AssetDownloader : ICrmAssetsDownloader, Domains.Crm.ICrmAssetsDownloader
        {
            private readonly IDownloader _downloader;

            public AssetDownloader(IDownloader downloader)
            {
                _downloader = downloader;
            }

            /// <summary>
            /// Each URL gets its own new memory stream, added to the list as the URL is included.
            /// The list therefore follows the batch's inclusion order: the third URL enqueued owns
            /// the third stream.
            /// </summary>
            private static void Enqueue(DownloadBatch batch, IList<DownloadHandlerStream> streams, string url)
            {
                var stream = new DownloadHandlerStream(new MemoryStream());
                streams.Add(stream);
                batch.Include(url, stream);
            }
        }
    }
}
