/*
 * Drives the ad network agent for rewarded videos and interstitials and turns its callbacks into
 * promises for callers. The constructor subscribes to init messages on the data router. The first
 * message that carries display-ad settings initialises the agent, replaces that subscription with
 * one that only toggles enabling, and then enables. Enabling wires the agent event handlers,
 * subscribes to consumed-payment messages and loads the "displayad" catalog, which video
 * availability depends on. Each ad kind keeps one token holding the caller's promise and a state;
 * the show and load methods create tokens, and the event handlers settle and clear them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework;
using SelneTia.IronSource.Plugin;

namespace SelneTia.CyleBex.Integration.IronSource.Impl
{
    public class IronSourceService : IIronSourceService, IIncentivisedAdProvider
    {
        /// <summary>
        /// Interval between agent initialisation attempts, used until Delay is set to something
        /// else.
        /// </summary>
        private static readonly TimeSpan DefaultDelay = TimeSpan.FromSeconds(5);

        private readonly IronSourceIAgent _agent;
        private readonly IAtlasService _atlas;
        private readonly IDataRouterService _router;
        private readonly IIronSourceEventHandler _eventHandler;
        private readonly IDeferredCallFactory _deferredCallFactory;

        /// <summary>
        /// Gates every public ad call and is changed only by Enable and Disable, which check it so
        /// handlers are never wired twice.
        /// </summary>
        private bool _isEnabled;
        private TimeSpan _delay = DefaultDelay;
        
        /// <summary>
        /// Only one rewarded video is in flight at a time. ShowVideo hands this token's promise
        /// back to repeat callers, and the video handlers null the field before settling its
        /// promise.
        /// </summary>
        private AdDisplayToken _videoToken;
        /// <summary>
        /// LoadInterstitial replaces this token and ShowInterstitial swaps a fresh promise onto it,
        /// so the interstitial handlers always settle whichever promise is current.
        /// </summary>
        private AdDisplayToken _adToken;
        /// <summary>
        /// Filled when the catalog load resolves; until then, or if the catalog has no products,
        /// IsVideoAvailable reports false.
        /// </summary>
        private IEnumerable<IProduct> _adRewardProducts;
        private ICatalogData _adRewardsCatalogData;
        
        public IronSourceService(IronSourceIAgent agent,
            IIronSourceEventHandler eventHandler,
            IAtlasService atlas,
            IDataRouterService router,
            IDeferredCallFactory deferredCallFactory)
        {
            _agent = agent;
            _atlas = atlas;
            _router = router;
            _eventHandler = eventHandler;
            _deferredCallFactory = deferredCallFactory;
            // The availability properties check these placements for caps and need just one
            // uncapped entry; the sets are public and can be extended.
            RewardedVideoPlacements = new HashSet<string>() { "DefaultRewardedVideo" };
            InterstitialPlacements = new HashSet<string>() { "DefaultInterstitial" };
            
            // Startup stays subscribed until a message with display-ad settings arrives, so
            // earlier init messages without settings are ignored rather than used up.
            _router.Subscribe<IInitData>(Startup);
        }

        public HashSet<string> RewardedVideoPlacements { get; private set; }
        public HashSet<string> InterstitialPlacements { get; private set; }

        /// <summary>
        /// A change only affects reinitialisation attempts scheduled after it, because each attempt
        /// reads the field when it schedules the next one.
        /// </summary>
        public TimeSpan Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        private void Startup(IInitData data)
        {
            if (data.DisplayAdSettings == null)
                return;
            
            // The subscription swap runs right after agent initialisation, so later init messages
            // only toggle enabling and never start the agent again.
            InitialiseAgent(data);
            InitialiseRouterSubscriptions();
            ToggleEnable(data.DisplayAdSettings);
        }

        private void InitialiseAgent(IInitData data)
        {
            // Any ad unit that reports ready or available counts as proof that initialisation
            // worked, and that ends the retry chain.
            if (IsAgentReady())
            {
                Log.Debug(this, "IronSource: Agent is initialised!");
                return;
            }
            
            // The user id is set before init, and the whole sequence runs again on each retry
            // until the agent reports ready.
            _agent.setUserId(data.User.PlatformAccountId);
            _agent.init(data.DisplayAdSettings.ApiKey, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.REWARDED_VIDEO);
            _agent.validateIntegration();
            _agent.reportAppStarted();
            // Retries every Delay. With the default 5 seconds, an agent that becomes ready after
            // 12 seconds gets init calls at 0, 5 and 10 seconds, and the check at 15 seconds stops
            // the chain.
            ScheduleAgentReinitialisation(data);
        }

        private void ScheduleAgentReinitialisation(IInitData data)
        {
            _deferredCallFactory.Execute(_delay, () => InitialiseAgent(data));
        }

        private bool IsAgentReady()
        {
            return
                _agent.isInterstitialReady() ||
                _agent.isRewardedVideoAvailable() ||
                _agent.isOfferwallAvailable();
        }

        private void InitialiseRouterSubscriptions()
        {
            // After this swap, init messages can only enable or disable; agent initialisation is
            // not repeated.
            _router.Unsubscribe<IInitData>(Startup);
            _router.Subscribe<IInitData>(d => ToggleEnable(d.DisplayAdSettings));
        }
        private void OnPaymentReceived(IPaymentsConsumedData payment)
        {
            // Payments are raised as completed ad rewards only when the message carries a display
            // ad; other payment messages are ignored here.
            if (payment == null)
                return;
            
            if(payment.DisplayAd != null)
                CompletedAdReward?.Invoke(payment.Payments);
        }
 
        /// <summary>
        /// Settings present while enabled means a routine update and changes nothing; settings
        /// absent while enabled turns ads off; a message with settings while disabled turns them
        /// on, and one without settings while disabled changes nothing.
        /// </summary>
        private void ToggleEnable(IDisplayAdSettings settings)
        {
            // Already enabled and updating
            if (settings != null && _isEnabled)
                return;

            // Enable Display Ads
            if (!_isEnabled && settings != null)
            {
                // Handlers are attached before the catalog request, so agent callbacks that arrive
                // while it loads already reach the tokens.
                Enable();
                
                // Manage completing ad display reward
                _router.Subscribe<IPaymentsConsumedData>(OnPaymentReceived);

                // Retrieve catalogue data
                _atlas.LoadCatalog(null, "displayad")
                      .Then(cat =>
                {
                    // IsVideoAvailable stays false until this continuation runs. A result whose
                    // Catalog is null leaves the products null, with the same effect.
                    _adRewardsCatalogData = cat;
                    _adRewardProducts = cat.Catalog?.Products;
                });
            }
            // Disable Display Ads
            else if (_isEnabled)
            {
                Disable();
                // A video token still in flight is failed and cleared, since its events no longer
                // arrive; other tokens are left as they are.
                if (_videoToken != null)
                {
                    // The load timeout is aborted first so it cannot fire later against a token
                    // that has been cleared.
                    _videoToken.LoadTimeout?.Abort();
                    var res = _videoToken.Result;
                    _videoToken = null;
                    res.ReportFail(new Exception("Display ads disabled"));
                }
                _router.Unsubscribe<IPaymentsConsumedData>(OnPaymentReceived);
            }
        }

        #region Ad respond events

        private void OnVideoAdClosed()
        {
            // Closing is the success path for a video: the promise resolves here whether or not a
            // reward event came first.
            if (_videoToken == null)
                return;
            
            var result = _videoToken.Result;
            _videoToken = null;
            result.Dispatch();
        }

        private void OnVideoAvailabilityChanged(bool isAvailable)
        {
            // Listeners hear about every gain in availability, whether or not a request is
            // waiting.
            if (isAvailable)
                VideoAvailable?.Invoke();

            // Only a token still Pending is served here. A token that is showing or rewarded is
            // left alone, and a loss of availability changes nothing, so the load timeout can
            // still fail the request.
            if (_videoToken != null && _videoToken.State == AdState.Pending)
            {
                if (isAvailable)
                {
                    _videoToken.LoadTimeout?.Abort();
                    _videoToken.State = AdState.Showing;
                    // Shown without a placement name, because the token does not keep the name
                    // that was passed to ShowVideo.
                    _agent.showRewardedVideo();
                }
            }
        }

        private void OnVideoFailedToShow(IronSourceError error)
        {
            if (_videoToken == null)
                return;
            
            var result = _videoToken.Result;
            _videoToken = null;
            // The promise fails without a message. The error details reach the log through
            // HandleShowVideoError, which is attached to the same event.
            result.ReportFail(new Exception());
        }

        private void OnVideoRewarded(IronSourcePlacement placement)
        {
            if(_videoToken == null)
                return;

            // The token stays in place. Its promise resolves only on the close event, while
            // ProcessingAdReward lets listeners act on the reward straight away.
            _videoToken.State = AdState.Rewarded;
            ProcessingAdReward?.Invoke(placement);
        }

        public event Action<IronSourcePlacement> ProcessingAdReward;
        /// <summary>
        /// Carries the payments from consumed-payment messages that have a display ad.
        /// </summary>
        public event Action<IEnumerable<IPaymentTransaction>> CompletedAdReward;
        public event Action VideoAvailable;
        
        #endregion Video Ad Respond

        #region Interstitial events
        
        private void Enable()
        {
            if (_isEnabled)
                return;
            
            // Each addition here is matched by a removal in Disable; the _isEnabled guard prevents
            // double subscription, which would run each handler twice per event.
            _eventHandler.OnRewardedVideoAdClosedEvent += OnVideoAdClosed;
            _eventHandler.OnRewardedVideoAvailabilityChangedEvent += OnVideoAvailabilityChanged;
            _eventHandler.OnRewardedVideoAdShowFailedEvent += OnVideoFailedToShow;
            _eventHandler.OnRewardedVideoAdRewardedEvent += OnVideoRewarded;

            // Interstitial events
            _eventHandler.OnInterstitialAdReadyEvent += OnInterstitialAdReady;
            _eventHandler.OnInterstitialAdClosedEvent += OnInterstitialAdClosed;
            _eventHandler.OnInterstitialAdLoadFailedEvent += OnInterstitialAdLoadFailed;
            _eventHandler.OnInterstitialAdClickedEvent += OnInterstitialAdClicked;
            _eventHandler.OnInterstitialAdShowFailedEvent += OnInterstitialAdShowFailed;
            
            // display ad errors
            _eventHandler.OnRewardedVideoAdShowFailedEvent += HandleShowVideoError;
            _eventHandler.OnInterstitialAdLoadFailedEvent += HandleLoadInterstitialError;
            _eventHandler.OnInterstitialAdShowFailedEvent += HandleShowInterstitialError;

            _isEnabled = true;
        }
        
        private void HandleShowInterstitialError(IronSourceError err)
        {
            Log.Warn(this, "IronSource: ShowInterstitialError code={0} {1}", err.getCode(), err.getDescription());
        }

        private void HandleLoadInterstitialError(IronSourceError err)
        {
            Log.Warn(this, "IronSource: LoadInterstitialError code={0} {1}", err.getCode(), err.getDescription());
        }

        private void HandleShowVideoError(IronSourceError err)
        {
            Log.Warn(this, "IronSource: ShowVideoError code={0} {1}", err.getCode(), err.getDescription());
        }

        private void OnInterstitialAdClicked()
        {
            Log.Debug(this, "Interstitial ad was clicked");
        }

        private void OnInterstitialAdShowFailed(IronSourceError obj)
        {
            if (_adToken == null)
                return;
            var result = _adToken.Result;
            _adToken = null;
            result.ReportFail(new Exception("Interstitial ad failed to show"));
        }

        private void OnInterstitialAdLoadFailed(IronSourceError obj)
        {
            if (_adToken == null)
                return;
            var result = _adToken.Result;
            _adToken = null;
            result.ReportFail(new Exception("Interstitial ad failed to load"));
        }

        private void OnInterstitialAdClosed()
        {
            if (_adToken == null)
                return;
            var result = _adToken.Result;
            _adToken = null;
            result.Dispatch();
        }

        /// <summary>
        /// Also called directly by LoadInterstitial when an ad is already cached. The promise is
        /// dispatched only if the token was still Loading; the state becomes Ready either way, and
        /// that is what LoadInterstitial checks.
        /// </summary>
        private void OnInterstitialAdReady()
        {
            if (_adToken == null)
                return;
            var state = _adToken.State;
            _adToken.State = AdState.Ready;
            if (state == AdState.Loading)
                _adToken.Result.Dispatch();
        }

        private void Disable()
        {
            if (!_isEnabled)
                return;
            
            _eventHandler.OnRewardedVideoAdClosedEvent -= OnVideoAdClosed;
            _eventHandler.OnRewardedVideoAvailabilityChangedEvent -= OnVideoAvailabilityChanged;
            _eventHandler.OnRewardedVideoAdShowFailedEvent -= OnVideoFailedToShow;
            _eventHandler.OnRewardedVideoAdRewardedEvent -= OnVideoRewarded;
            
            
            // Interstitial events
            _eventHandler.OnInterstitialAdReadyEvent -= OnInterstitialAdReady;
            _eventHandler.OnInterstitialAdClosedEvent -= OnInterstitialAdClosed;
            _eventHandler.OnInterstitialAdLoadFailedEvent -= OnInterstitialAdLoadFailed;
            _eventHandler.OnInterstitialAdClickedEvent -= OnInterstitialAdClicked;
            _eventHandler.OnInterstitialAdShowFailedEvent -= OnInterstitialAdShowFailed;
            
            
            // display ad errors
            _eventHandler.OnRewardedVideoAdShowFailedEvent -= HandleShowVideoError;
            _eventHandler.OnInterstitialAdLoadFailedEvent -= HandleLoadInterstitialError;
            _eventHandler.OnInterstitialAdShowFailedEvent -= HandleShowInterstitialError;

            _isEnabled = false;
        }

        #endregion Interstitial events


        public void Pause(bool paused)
        {
            if (!_isEnabled)
            {
                Log.Warn(this, "IronSource service is disabled!");
                return;
            }
            // Forwarded only while ads are enabled; calls made before that are logged and dropped.
            _agent.onApplicationPause(paused);
        }

        public bool Debug
        {
            set
            {
                // Write-only, and passed straight to the agent whether or not ads are enabled.
                _agent.setAdaptersDebug(value);
            }
        }

        /// <summary>
        /// Returns null when ads are disabled, so callers must check before chaining. Otherwise the
        /// promise resolves when the video closes, and fails when it cannot show, times out or ads
        /// are disabled.
        /// </summary>
        public IPromise ShowVideo(TimeSpan? loadTimeout = null, string placementName = null)
        {
            if (!_isEnabled)
            {
                Log.Warn(this, "IronSource service is disabled!");
                return null;
            }
            
            // already showing a video
            if (_videoToken != null)
                return _videoToken.Result;
            
            _videoToken = new AdDisplayToken
            {
                Result = new Promise(),
                State = AdState.Pending,
                Type = AdType.Video
            };
            
            // If available, show it now
            if (IsVideoAvailable)
            {
                _videoToken.State = AdState.Showing;
                ShowRewardedVideo(placementName);
            }

            // Will try to show it later
            else if (loadTimeout.HasValue)
            {
                _videoToken.State = AdState.Pending;
                // Example: called with 10 seconds while no video is ready, the token waits as
                // Pending. An availability event within 10 seconds aborts this call and shows the
                // video; otherwise this call fails the promise and clears the token, so the next
                // ShowVideo starts fresh.
                _videoToken.LoadTimeout = _deferredCallFactory.Execute(loadTimeout.Value, () =>
                {
                    var res = _videoToken.Result;
                    _videoToken = null;
                    res.ReportFail(new Exception());
                });
            }

            // Unavailable
            else
            {
                // The early return is needed because the field is already null, and the final
                // return would throw on it.
                var res = _videoToken.Result;
                _videoToken = null;
                res.ReportFail(new Exception("Video is unavailable"));
                return res;
            }

            return _videoToken.Result;
        }

        private void ShowRewardedVideo(string placementName)
        {
            if (placementName != null)
                _agent.showRewardedVideo(placementName);
            else
                _agent.showRewardedVideo();
        }

        /// <summary>
        /// Returns null when ads are disabled, or when the current token is Loading or Ready and
        /// force is false. Force replaces the token whatever its state.
        /// </summary>
        public IPromise LoadInterstitial(bool force = false)
        {
            if (!_isEnabled)
            {
                Log.Warn(this, "IronSource service is disabled!");
                return null;
            }
            
            // Already loading or ready
            if (!force && _adToken != null && (_adToken.State == AdState.Loading || _adToken.State == AdState.Ready))
            {
                Log.Warn(this, "IronSource: Interstitial already loading or ready");
                return null;
            }
            
            // Override any existing tokens
            _adToken = new AdDisplayToken
            {
                Result = new Promise(),
                State = AdState.Loading,
                Type = AdType.Interstitial
            };

            // A cached ad settles the new token at once through OnInterstitialAdReady, since the
            // token is still Loading; otherwise the promise waits for the ready or load-failed
            // event.
            if (IsInterstitialAvailable)
                OnInterstitialAdReady();
            else
                _agent.loadInterstitial();

            return _adToken.Result;
        }

        public IPromise ShowInterstitial(bool loadOnDemand = false)
        {
            if (!_isEnabled)
            {
                Log.Warn(this, "IronSource service is disabled!");
                return null;
            }
            
            // Every path returns a new promise. The available path attaches it to the token, so
            // the close and show-failed handlers settle it.
            var result = new Promise();

            if (IsInterstitialAvailable)
            {
                if (_adToken == null)
                {
                    result.ReportFail(new Exception("Error:Ad token is null when interstitial is available"));
                }
                else
                {
                    _adToken.Result = result;
                    _adToken.State = AdState.Showing;
                    _agent.showInterstitial();
                }
            }
            else if (loadOnDemand)
            {
                // The load itself returns null when already loading or ready, so the existing
                // token's promise is awaited instead.
                (LoadInterstitial() ?? _adToken.Result).Then(() => ShowInterstitial()
                    .Then(result.Dispatch)
                    .Fail(ex => result.ReportFail(ex)))
                    .Fail(ex => result.ReportFail(ex));
            }
            else
            {
                // Without on-demand loading, an unavailable interstitial drops a stale ready token;
                // a token still loading or showing is kept so its promise can settle.
                if (_adToken != null && _adToken.State == AdState.Ready)
                    _adToken = null;
                result.ReportFail(new Exception("Not available"));
            }

            return result;
        }

        /// <summary>
        /// Each read queries the agent and logs the answer. The result is true only when the agent
        /// has a video, the reward catalog has loaded with at least one product, and some rewarded
        /// placement is uncapped. With the single default placement capped, the result is false
        /// even when a video is loaded.
        /// </summary>
        public bool IsVideoAvailable
        {
            get
            {
                var resultVal = _agent.isRewardedVideoAvailable(); 
                Log.Debug(this, "IronSource isRewardedVideoAvailable is {0}. ", resultVal);
                
                if (resultVal == false)
                    return false;

                // no catalog or rewards
                if (_adRewardsCatalogData == null || _adRewardProducts == null || !_adRewardProducts.Any())
                    return false;
                
                foreach (var placement in RewardedVideoPlacements)
                {
                    if (false == _agent.isRewardedVideoPlacementCapped(placement))
                        return true;
                    Log.Debug(this, "Rewarded video placement {0} is capped.", placement);
                }
                
                return false;
            }
        }

        /// <summary>
        /// Works like IsVideoAvailable but skips the catalog check: the agent must be ready and at
        /// least one placement uncapped, so an empty placement set gives false.
        /// </summary>
        public bool IsInterstitialAvailable
        {
            get
            {
                var resultVal = _agent.isInterstitialReady();
                Log.Debug(this, "IronSource isInterstitialReady is {0}. ", resultVal);
                if (resultVal == false)
                    return false;
                
                foreach (var placement in InterstitialPlacements)
                {
                    if (false == _agent.isInterstitialPlacementCapped(placement))
                        return true;
                    Log.Debug(this, "Interstitial placement {0} is capped.", placement);
                }
                
                return false;
            }
        }


        /// <summary>
        /// Per-request record. Result is the promise given to callers, State is what the event
        /// handlers check, and LoadTimeout is set only for videos waiting on availability.
        /// </summary>
        private class AdDisplayToken
        {
            public IPromise Result;
            public AdType Type;
            public AdState State;
            public IDeferredCall LoadTimeout;
        }

        private enum AdType
        {
            Video = 0,
            Interstitial = 1
        }

        private enum AdState
        {
            Loading = 0,
            Pending = 1,
            Ready = 2,
            Showing = 3,
            Rewarded = 4,
            Failed = 5
        }
    }
}
