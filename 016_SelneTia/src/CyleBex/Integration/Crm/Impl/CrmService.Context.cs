/*
 * Serves `ICrmService` from a `CrmManager` model handed in at construction. The model is
 * configured once, from the configuration's Crm section together with the ads and page loaders, an
 * asset downloader, an action logger and a deferred call. Until that happens, every subscription
 * call is dropped and every flag reads false through `IsModelReady`. The nested `ActionLogger`
 * sends offer actions to the Atlas service with their data as one JSON object. The nested
 * `AssetDownloader` fetches an offer's asset into memory streams that it rewinds before handing
 * them on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Crm.Impl
{
    /// <summary>
    /// The context's form: the service runs on the CRM model it is given, configured from the
    /// first configuration with a Crm section together with the ads and web page loaders, and
    /// serves ICrmService from it. The older form's manager is then never made.
    /// </summary>
    internal partial class CrmService
    {
        /// <summary>
        /// May be null; the event accessors and `IsModelReady` check for that before touching it.
        /// </summary>
        private readonly CrmManager _model;
        private readonly ICrmAdsLoader _adsLoader;
        private readonly ICrmIframeLoader _iframeLoader;
        private readonly IAnalyticsEventService _analytics;

        /// <summary>
        /// The chained constructor sets up the atlas, router and downloader that `ConfigureModel`
        /// uses through `_atlas` and `_downloader`.
        /// </summary>
        public CrmService(CrmManager model, IAtlasService atlas, IDataRouterService router, IDownloader downloader,
                          ICrmAdsLoader adsLoader, ICrmIframeLoader iframeLoader, IAnalyticsEventService analytics)
            : this(atlas, router, downloader)
        {
            _model = model;
            _adsLoader = adsLoader;
            _iframeLoader = iframeLoader;
            _analytics = analytics;
        }

        /// <summary>
        /// As with the older manager, later configurations leave the model as first set up.
        /// </summary>
        private void ConfigureModel(IConfiguration config)
        {
            // Only the first configuration takes effect; once `IsConfigured` is true, later
            // configurations return here unchanged.
            if (_model.IsConfigured)
                return;

            // `config.Crm` is read without a null check, so this needs a configuration that has a
            // Crm section.
            _model.OnConfiguration(new CrmConfiguration
            {
                QueueLimit = config.Crm.MaxCrmQueue,
                Interval = config.Crm.IntervalTime,
                AvailableFor = config.Crm.AvailableFor,
                AssetDownloader = new AssetDownloader(_downloader),
                AdsLoader = _adsLoader,
                IframeLoader = _iframeLoader,
                ActionLogger = new ActionLogger(_atlas, _analytics),
                DeferredCall = new DeferredCall()
            });
        }

        /// <summary>
        /// Until the model is configured, calls are dropped and the flags read false.
        /// </summary>
        private bool IsModelReady
        {
            // False both for a service built without a model and for one whose model has not yet
            // been configured.
            get { return _model != null && _model.IsConfigured; }
        }

        #region ICrmService

        event Action<Exception> ICrmService.InvocationError
        {
            // Unlike the members below, the error event attaches to the model even before it is
            // configured; only a null model is skipped.
            add { if (_model != null) _model.InvocationError += value; }
            remove { if (_model != null) _model.InvocationError -= value; }
        }

        void ICrmService.Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
        {
            // A listener given before configuration is not kept for later; it must be subscribed
            // again once the model is ready.
            if (IsModelReady)
                _model.Subscribe<TDeliveryMethod, TTarget>(listener);
        }

        void ICrmService.Unsubscribe<TDeliveryMethod>()
        {
            if (IsModelReady)
                _model.Unsubscribe<TDeliveryMethod>();
        }

        void ICrmService.Unsubscribe(Action<ICrmItem> listener)
        {
            if (IsModelReady)
                _model.Unsubscribe(listener);
        }

        void ICrmService.Unsubscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
        {
            if (IsModelReady)
                _model.Unsubscribe<TDeliveryMethod, TTarget>(listener);
        }

        void ICrmService.SubscribeToRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
        {
            if (IsModelReady)
                _model.SubscribeToRemoving<TDeliveryMethod, TTarget>(listener);
        }

        void ICrmService.UnsubscribeFromRemoving<TDeliveryMethod>()
        {
            if (IsModelReady)
                _model.UnsubscribeFromRemoving<TDeliveryMethod>();
        }

        void ICrmService.UnsubscribeFromRemoving(Action<ICrmItem> listener)
        {
            if (IsModelReady)
                _model.UnsubscribeFromRemoving(listener);
        }

        void ICrmService.UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
        {
            if (IsModelReady)
                _model.UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(listener);
        }

        bool ICrmService.IsEnabled
        {
            // A value set before configuration is dropped, so the flag still reads the model's own
            // value once it is ready.
            get { return IsModelReady && _model.IsEnabled; }
            set { if (IsModelReady) _model.IsEnabled = value; }
        }

        bool ICrmService.IsQueueEnabled
        {
            get { return IsModelReady && _model.IsQueueEnabled; }
            set { if (IsModelReady) _model.IsQueueEnabled = value; }
        }

        bool ICrmService.IsBannersCollectionEnabled
        {
            get { return IsModelReady && _model.IsBannersCollectionEnabled; }
            set { if (IsModelReady) _model.IsBannersCollectionEnabled = value; }
        }

        bool ICrmService.IsTilesCollectionEnabled
        {
            get { return IsModelReady && _model.IsTilesCollectionEnabled; }
            set { if (IsModelReady) _model.IsTilesCollectionEnabled = value; }
        }

        bool ICrmService.IsQueuedCrmPending
        {
            // The pending flags read false before configuration, whatever the model holds.
            get { return IsModelReady && _model.IsQueuedCrmPending; }
        }

        bool ICrmService.IsBannerCrmPending
        {
            get { return IsModelReady && _model.IsBannerCrmPending; }
        }

        bool ICrmService.IsTileCrmPending
        {
            get { return IsModelReady && _model.IsTileCrmPending; }
        }

        #endregion

        private partial class ActionLogger
        {
            private readonly IAnalyticsEventService _analytics;

            public ActionLogger(IAtlasService atlas, IAnalyticsEventService analytics) : this(atlas)
            {
                _analytics = analytics;
            }

            /// <summary>
            /// An action of an offer goes to the server; its data is sent as one JSON object.
            /// </summary>
            public IPromise Log(string eventType, string offerId = null, IDictionary<string, string> data = null, string token = null)
            {
                // The Atlas result is discarded; the returned plain promise only tells whether the
                // log call succeeded and passes on its failure.
                var outcome = new Promise();
                // Null data is sent as null rather than as an empty JSON object; an empty
                // dictionary gives "{}".
                _atlas.LogCrmAction(eventType, offerId, data == null ? null : ToJson(data), token)
                    .Then(logged => outcome.Dispatch())
                    .Fail(outcome.ReportFail);
                return outcome;
            }

            /// <summary>
            /// Writes one flat object with every value as a string; for example, {"a":"1","b":"2"}
            /// for keys a and b. Each key appears once because the dictionary holds each key only
            /// once.
            /// </summary>
            private static string ToJson(IDictionary<string, string> data)
            {
                var writer = new JSonWriter();
                writer.WriteObjectBegin();
                foreach (var pair in data)
                {
                    writer.WriteMember(pair.Key, pair.Value);
                }
                writer.WriteObjectEnd();
                return writer.ToString();
            }
        }

        private partial class AssetDownloader
        {
            /// <summary>
            /// The offer's asset is downloaded into memory; the stream is handed on from its start.
            /// </summary>
            public IPromise<ICollection<Stream>> Download(ICrmDownloadableDeliveryMethod deliveryMethod)
            {
                var outcome = new Promise<ICollection<Stream>>();
                // The batch holds only the one address of the delivery method, and `streams`
                // collects the handlers set up by `Enqueue`.
                var batch = new DownloadBatch(_downloader);
                var streams = new List<DownloadHandlerStream>();
                Enqueue(batch, streams, deliveryMethod.Url);
                batch.Execute()
                    .Then(() => outcome.Dispatch(streams.Select(handler =>
                    {
                        // Writing leaves each stream at its end, so its position is reset to 0 for
                        // readers to start at the first byte.
                        handler.Stream.Position = 0;
                        return handler.Stream;
                    }).ToList()))
                    .Fail(outcome.ReportFail);
                return outcome;
            }
        }
    }
}
