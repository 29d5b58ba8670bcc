/*
 * Base application model that prepares input, screen and networking in Init, then runs startup as
 * a promise chain. That chain is an install call, used when no API token is persisted and storing
 * the returned token, followed by an init call that reads the token back, sends it to Atlas and
 * then initializes the wallet. Data arriving through the router afterwards fills A/B tests, the
 * reinit interval, the server time offset, the required version and the legal URLs; derived
 * classes supply the asset bundle CDN setup. It also tracks input and UI enable state, current and
 * previous location, and a restart request that waits while restart is disabled. Quitting logs a
 * close event and waits one second before exiting.
 */
using System;
using System.Collections;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.Native;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Mvp.Models.Wallet;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.ApplicationConfiguration;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Device;
using SelneTia.CyleBex.Infrastructure.Jobs;

using System.Collections.Generic;
using UnityEngine.EventSystems;
using SelneTia.Framework.Mvp.Models.Orientation;
using SelneTia.Framework.Mvp.Models.Analytics;

namespace SelneTia.Framework.Mvp.Models.Application
{
    public abstract class ApplicationModel : Model, IApplicationModel
    {
		/// <summary>
		/// Persistent store key that holds the API token saved after install; its absence when
		/// Startup runs is what marks the install step as needed.
		/// </summary>
		public const string ApiTokenKey = "ApiToken";

        public event Action Restart;
		public event Action<string, string> LocationChanged;

        // Config Vars
		private long _serverTimeOffset;

		private string _termsAndConditionsUrl;
		private string _privatePolicyUrl;

		private OrientationManager _orientationManager = new OrientationManager();

		private EventSystem _eventInputSystem;
		private BaseInputModule _inputModule;

		/// <summary>
		/// Lets OnApplicationPause skip the first unpause notification, so the resume that comes
		/// with launch is not logged as a foreground event.
		/// </summary>
		private bool _isFirstPauseUpdate = true;

		protected const float DelayForAnalyticsToOccur = 1f;

		/// <summary>
		/// Set by ScheduleRestart and cleared by ResetScheduleRestart and Init; while it is true on
		/// the lobby screen, AndroidModel ignores hardware keys.
		/// </summary>
		private readonly MutableBindableProperty<bool> _shouldRestartApplication = new MutableBindableProperty<bool>(false);

		private MutableBindableProperty<int> _reinitInterval = new MutableBindableProperty<int>(0);

		private MutableBindableProperty<IVersionControl> _newVersionRequired = new MutableBindableProperty<IVersionControl>();

		private readonly MutableBindableProperty<bool> _inputEnabled = new MutableBindableProperty<bool>(true);
		/// <summary>
		/// Holds only the EnableUI/DisableUI request; the published _uiEnabled is this request
		/// combined with the error display state in UpdateUIStatus.
		/// </summary>
		private bool _isApplicationUIEnabled = true;

		private readonly MutableBindableProperty<bool> _uiEnabled = new MutableBindableProperty<bool>(true);

		/// <summary>
		/// Both locations start as "ApplicationPreloader", so the first ChangeLocation records that
		/// value as the previous location.
		/// </summary>
		protected MutableBindableProperty<string> _previousLocation = new MutableBindableProperty<string> ("ApplicationPreloader");
		protected MutableBindableProperty<string> _currentLocation = new MutableBindableProperty<string> ("ApplicationPreloader");

		public ApplicationModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base (modelLocator, router, errorModel)
		{
			
		}

		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		#region IApplicationModel implementation

		private bool PersistentStoreContainsKey(string key)
		{
			return Locator.Get<IPersistentStoreModel>().PersistentStore.Strings.ContainsKey(key);
		}

		private bool PersistValue(string key, string value)
		{
			return Locator.Get<IPersistentStoreModel>().AddOrUpdateKeyAndValue(key, value);
		}

		private bool ObtainPersistedValue(string key, out string value)
		{
			return Locator.Get<IPersistentStoreModel>().GetValueWithKey(key, out value);
		}

		#endregion

		#region event handling
		private void HandleInitComplete()
		{
			Locator.Get<IWalletModel>().Initialize();
			Locator.Get<IWalletModel>().SynchronizeDisplayBalance();
		}

		private void LogCloseApplication()
		{
			Locator.Get<IAnalyticsModel>().LogCloseApplication();
		}

		private void LogApplicationBackgrounded()
		{
			Locator.Get<IAnalyticsModel>().LogApplicationBackgrounded();
		}

		private void LogApplicationForegrounded()
		{
			Locator.Get<IAnalyticsModel>().LogApplicationForegrounded();
		}
		#endregion

		private void StartCoroutine(IEnumerator enumerator)
		{
			Scheduler.Instance.SubmitCoroutine (enumerator);
		}

		private string AtlasHost
		{
			get { return Locator.Get<IApplicationConfigurationModel>().AtlasHost; }
		}

		private BindableProperty<bool> IsDisplayingError
		{
			get { return Locator.Get<IErrorModel>().IsDisplayingError; }
		}

		private string BundleVersion
		{
			get { return Locator.Get<INativeModel>().BundleVersion; }
		}

		public BindableProperty<bool> ShouldRestartApplication
		{
			get { return _shouldRestartApplication; }
		}

		/// <summary>
		/// While restart is disabled a request is remembered (IsAwaitingRestart) and run by
		/// EnableRestart, as Impl.ApplicationModel does; restart starts enabled here.
		/// </summary>
		public virtual void RestartApplication()
		{
			if (_restartDisabled)
			{
				IsAwaitingRestart = true;
				return;
			}
			IsAwaitingRestart = false;
			if (Restart != null)
				Restart();
		}

		private bool _restartDisabled;

		public bool IsAwaitingRestart { get; protected set; }

		public void EnableRestart(bool forceRestart = false)
		{
			_restartDisabled = false;
			// With forceRestart, a restart runs even when none is pending. Either way it goes
			// through RestartApplication, which now sees restart enabled and raises Restart.
			if (IsAwaitingRestart || forceRestart)
			{
				RestartApplication();
			}
		}

		public void DisableRestart()
		{
			_restartDisabled = true;
		}

		public virtual void ScheduleRestart()
		{
			_shouldRestartApplication.Value = true;
		}

		public virtual void ResetScheduleRestart()
		{
			_shouldRestartApplication.Value = false;
		}

		public long ServerTime
		{
			get
			{
				// Milliseconds since the Unix epoch minus the offset from the last init response;
				// the offset is zero until init data arrives.
				var nowToEpoch = (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
				return nowToEpoch - _serverTimeOffset;
			}
		}

		public string TermsAndConditionsUrl
		{
			get { return _termsAndConditionsUrl; }
		}

		public string PrivatePolicyUrl
		{
			get { return _privatePolicyUrl; }
		}

		public BindableProperty<int> ReinitInterval
		{
			get
			{ 
				return _reinitInterval; 
			}
		}

		public IEnumerable<IAbTest> AbTesting
		{
			get;
			private set;
		}

		public BindableProperty<IVersionControl> NewVersionRequired
		{
			get
			{ 
				return _newVersionRequired;
			} 
		}

		public bool HasNewVersion
		{
			// Becomes true once any VersionRequiredException is routed in, and stays true because
			// nothing shown clears it.
			get { return _newVersionRequired.Value != null; }
		}

		private BaseInputModule InputModule
		{
			get { return _inputModule; }
		}

		public BindableProperty<bool> InputEnabled 
		{ 
			get { return _inputEnabled; } 
		}

		private void InitInput()
		{
			// EventSystem.current and its input module must exist when Init runs; both are cached
			// here for EnableInput and DisableInput.
			_eventInputSystem = EventSystem.current;
			_inputModule = _eventInputSystem.gameObject.GetComponent<BaseInputModule> ();

			// AddListenerAndCallIt runs UpdateUIStatus at once and again on every change of the
			// error display flag, so UIEnabled goes false while an error is shown.
			IsDisplayingError.AddListenerAndCallIt (value => 
			{
				UpdateUIStatus();
			});
		}

		public void EnableInput()
		{
			// Both the event system and its input module are switched, and InputEnabled, which
			// AndroidModel reads, is updated to match.
			_eventInputSystem.enabled = true;
			InputModule.enabled = true;

			_inputEnabled.Value = true;
		}

		public void DisableInput()
		{
			_eventInputSystem.enabled = false;
			InputModule.enabled = false;

			_inputEnabled.Value = false;
		}

		private void UpdateUIStatus()
		{
			// The UI counts as enabled only when EnableUI is in effect and no error is displayed.
			// For example, after DisableUI, an error clearing still leaves UIEnabled false.
			if (_isApplicationUIEnabled && !IsDisplayingError.Value)
			{
				_uiEnabled.Value = true;

			}
			else
			{
				_uiEnabled.Value = false;

			}
		}

		public BindableProperty<bool> UIEnabled
		{
			get { return _uiEnabled; }
		}

		public void EnableUI()
		{
			_isApplicationUIEnabled = true;
			UpdateUIStatus ();
		}

		public void DisableUI()
		{
			_isApplicationUIEnabled = false;
			UpdateUIStatus ();
		}

		protected void DisableMultiTouchUI()
		{
			Input.multiTouchEnabled = false;
		}

		private void DisableScreenSleep()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		protected override void Init()
		{
			_shouldRestartApplication.Value = false;

			InitInput();
			DisableMultiTouchUI ();
			DisableScreenSleep ();

			// ConfigureAtlas reads BundleVersion from the native model, so the locator must be
			// able to supply INativeModel by this point.
			ConfigureAtlas();

			_orientationManager.InitializeOrientations();

			Router.Subscribe<IInitData>(OnInitData);
			Router.Subscribe<VersionRequiredException>(OnVersionRequiredException);
			Router.Subscribe<IConfiguration>(OnConfigureData);

			// Paired with Destroy, which removes these subscriptions. Pauses are logged by the
			// program's application model (Impl), which hears the same pause relay.
		}

        private void ConfigureAtlas()
        {
            AtlasComponent.Version = BundleVersion;

			AtlasComponent.TimeoutSeconds = 15; // 15s timeout
        }

		protected override void Destroy()
		{
			Router.Unsubscribe<IInitData>(OnInitData);
			Router.Unsubscribe<VersionRequiredException>(OnVersionRequiredException);
			Router.Unsubscribe<IConfiguration>(OnConfigureData);
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				LogApplicationBackgrounded();
			}
			else
			{
				if (!_isFirstPauseUpdate)
				{
					LogApplicationForegrounded();
				}
				else
				{
					_isFirstPauseUpdate = false;
				}
			}
		}

        protected virtual void OnInitData(IInitData initData)
        {
            // Each init response replaces the A/B test list wholesale rather than merging it.
            AbTesting = initData.AbTesting;
			
            _reinitInterval.Value = initData.Settings.ReinitInterval;

            var assetBundleUrl = GetAssetBundleURL(initData.AssetsConfiguration);
			
			ConfigureAssetBundleFromCDN(assetBundleUrl);

			// The offset is local UTC minus the server time at receipt. If the device clock runs
			// 2000 ms ahead of the server, the offset is 2000 and ServerTime subtracts it.
			_serverTimeOffset = (long)(DateTime.UtcNow - initData.Settings.ServerTime).TotalMilliseconds;
        }

		private string GetAssetBundleURL(IAssetsConfiguration assetsConfiguration)
		{
			var root = assetsConfiguration.AssetBundleRoot;
			
			if(string.IsNullOrEmpty(root))
				Log.Error(this ,"CDN Server URL empty.");
			
			var overrideAssetBundle = assetsConfiguration.OverrideAssetBundle;
			
			if(string.IsNullOrEmpty(overrideAssetBundle))
				overrideAssetBundle = "v" + UnityEngine.Application.version;
			
			// For example, root "cdn" with no override and Application.version "1.2" gives
			// "cdn/v1.2/". An empty root is only logged, so the result would start with "/".
			var result = root + "/" + overrideAssetBundle + "/";
			
			return result;
		}

		protected abstract void ConfigureAssetBundleFromCDN(string url);
		
        private void OnVersionRequiredException(VersionRequiredException versionRequiredException)
        {
            _newVersionRequired.Value = versionRequiredException.Versioning;
        }

		protected void OnConfigureData(IConfiguration configData)
		{
			_termsAndConditionsUrl = configData.TermsAndConditionsUrl;
			_privatePolicyUrl = configData.PrivacyPolicyUrl;
		}

		#region StartupBlock
		public virtual IPromise Startup()
		{
			return Startup (false);
		}

		public virtual IPromise Startup(bool firstRun)
		{
			// Input is re-enabled at the start of every startup, so an earlier DisableInput does
			// not carry over.
			EnableInput ();

			var promise = new Promise ();

			var promiseChain = new PromiseChain ();
			// The token check happens once, before either request runs, and is passed along with
			// InstallCall to decide whether the install step applies.
			var apiKeyDoesNotExist = !PersistentStoreContainsKey (ApiTokenKey);
			
			promiseChain
				.Next(InstallCall, apiKeyDoesNotExist)
				.Next(InitCall)
				.Progress(promise.ReportProgress)
				.Fail (promise.ReportFail)
				.Then (promise.Dispatch);

			return promise;
		}
        protected virtual IPromise<IInstallData> Install()
        {
            // Install sends the Atlas host and the second device id from the Android device
            // utilities component.
            var deviceUtils = Locator.GetCoreTechComponent<AndroidDeviceUtils>();

            return Atlas.Install(AtlasHost, deviceUtils.SecondDeviceId);
        }

		private IPromise InstallCall()
		{
			var outcome = new Promise ();

			Install ()
			.Then (this.Lambda ((IInstallData installData) =>
			{
				Log.Info(this, "Installed successfully");

				// The install step succeeds only if the token is persisted; a false return from
				// PersistValue fails it with "Api token is null".
				if(PersistValue(ApiTokenKey, installData.User.ApiToken))
				{
					outcome.Dispatch();
				}
				else
				{
					outcome.ReportFail(new Exception("Api token is null"));
				}
			}))
			.Fail (this.Lambda ((Exception ex) =>
			{
				outcome.ReportFail(ex);
			}));

			return outcome;
		}

        protected virtual IPromise<IInitData> MakeInitCall()
        {
			string apiToken;

			// With no stored token, init is sent with a null token instead of failing here.
			if (!ObtainPersistedValue (ApiTokenKey, out apiToken))
			{
				apiToken = null;
			}

			return Atlas.Init(AtlasHost, apiToken);
        }

		private IPromise InitCall()
		{
			var outcome = new Promise ();

			MakeInitCall ()
				.Then (this.Lambda ((IInitData initData) =>
				{
					// The wallet is initialized and its display balance synced only after init
					// succeeds, and before the step reports success.
					HandleInitComplete();
					outcome.Dispatch();
				}))
				.Fail (this.Lambda ((Exception ex) =>
				{
					Log.Warn(this, "OnModelsInit error: "+ex.Message);
                    outcome.ReportFail(ex);
				}));

			return outcome;
		}
		#endregion

		public string GetAbTestByKey(string key)
		{
			// Returns the value of the first test whose ExperimentName equals key under the
			// ordinal, case-sensitive comparison of string.Equals, or null when none matches.
			foreach (var abTest in AbTesting) 
			{
				if(string.Equals(abTest.ExperimentName, key))
				{
					return abTest.Value;
				}
			}

			return null;
		}

		public virtual void ApplicationQuit()
        {
			// The close event is logged first; the scheduler then runs WaitToExit, which quits
			// after DelayForAnalyticsToOccur seconds.
			LogCloseApplication();
			StartCoroutine(WaitToExit(DelayForAnalyticsToOccur));
        }

		protected virtual IEnumerator WaitToExit(float delay)
		{
			yield return new WaitForSeconds(delay);
			UnityEngine.Application.Quit();
		}

		#region locations
		public virtual BindableProperty<string> PreviousLocation 
		{
			get {
				return _previousLocation;
			}
		}

		public virtual BindableProperty<string> CurrentLocation 
		{
			get {
				return _currentLocation;
			}
		}

		public virtual void ChangeLocation(string value)
		{
			// Previous is updated before current. Moving from "Lobby" to "Shop" leaves current
			// "Shop" and previous "Lobby", and LocationChanged receives current first, then
			// previous.
			_previousLocation.Value = _currentLocation.Value;
			_currentLocation.Value = value;
			
			if (LocationChanged != null) 
			{
				LocationChanged (_currentLocation.Value, _previousLocation.Value);
			}
		}

		public IEnumerator ChangeOrientation(ScreenOrientation value, Action callback)
		{
			// Forwards to the orientation manager with its third argument set to true, and yields
			// until that routine finishes.
			yield return _orientationManager.ChangeOrientation(value, callback, true);
		}
		#endregion
	}
}
