/*
 * An application-wide model that configures the device and the Atlas client in Initialize and
 * listens for Atlas init and configuration messages. It also runs the startup call that fetches
 * the init data. It holds shared UI state as well: the input and UI enable flags, the current and
 * previous location, and a restart gate. Startup resolves only after OnStartupComplete has set the
 * Faye configuration and synchronized the wallets. Server time is derived from a clock offset
 * captured when init data arrives. Coroutines are handed to the shared Scheduler instead of being
 * run by this object.
 */
namespace SelneTia.Framework.Mvp.Models.Application.Impl
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Context;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using Analytics;
    using SelneTia.CyleBex.Core.Logging;
    using Faye;
    using PersistentStore;
    using Promises.Impl;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Networking;
    using UnityEngine.UI;
    using Wallet;
    using SelneTia.CyleBex.Infrastructure;
    using SelneTia.CyleBex.Infrastructure.Jobs;

    public class ApplicationModel : Model
    {
        public static readonly string ApiTokenKey = "ApiToken";

        /// <summary>
        /// ServerTime counts its milliseconds from this UTC instant.
        /// </summary>
        public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The number of seconds WaitToExit waits after input is disabled and the close is logged.
        /// </summary>
        public static readonly float DelayBeforeQuitingApplication = 1.0f;

        protected EventSystem EventInputSystem;

        protected BaseInputModule InputModule;

        private readonly MutableBindableProperty<bool> _inputEnabled = new MutableBindableProperty<bool>(true);

        private readonly MutableBindableProperty<bool> _uiEnabled = new MutableBindableProperty<bool>();

        /// <summary>
        /// Both locations start as ApplicationPreloader, so the first ChangeLocation reports that
        /// value as the previous location.
        /// </summary>
        protected MutableBindableProperty<string> _previousLocation = new MutableBindableProperty<string>("ApplicationPreloader");

        protected MutableBindableProperty<string> _currentLocation = new MutableBindableProperty<string>("ApplicationPreloader");

        protected override void Initialize()
        {
            // The Atlas version and timeout, the screen settings and the input references are set
            // before the Atlas handlers are subscribed.
            ConfigureApplication();
            SubscribeToAtlas();
            IsRestartEnabled = true;
            
            ModelLocator.OnPause += OnApplicationPause;
        }

        /// <summary>
        /// Re-enables restarts but leaves IsAwaitingRestart unchanged, so a pending restart is not
        /// replayed until EnableRestart is called.
        /// </summary>
        public override void Reset()
        {
            IsRestartEnabled = true;
        }

        protected override void Dispose()
        {
            // Removes exactly the handlers that Initialize added.
            ModelLocator.OnPause -= OnApplicationPause;
            UnsubscribeFromAtlas();
        }

        protected virtual void SubscribeToAtlas()
        {
            CoreTechContext.Router.Subscribe<IInitData>(OnInitData);
            CoreTechContext.Router.Subscribe<IConfiguration>(OnConfigureData);
        }

        protected virtual void UnsubscribeFromAtlas()
        {
            CoreTechContext.Router.Unsubscribe<IInitData>(OnInitData);
            CoreTechContext.Router.Unsubscribe<IConfiguration>(OnConfigureData);
        }

        protected virtual void OnInitData(IInitData data)
        {
            AbTesting = data.AbTesting;
            ReinitInterval = data.Settings.ReinitInterval;
            // Positive when the device clock is ahead of the server. ServerTime subtracts this
            // offset from device time.
            ServerTimeOffset = (long) (DateTime.UtcNow - data.Settings.ServerTime).TotalMilliseconds;
            DisplayFeedbackButton = data.Settings.DisplayFeedbackButton;
        }

        protected void OnConfigureData(IConfiguration data)
        {
            TermsAndConditionsUrl = data.TermsAndConditionsUrl;
            PrivatePolicyUrl = data.PrivacyPolicyUrl;
        }

        protected bool IsPaused { get; set; }
        
        private void OnApplicationPause(bool value)
        {
            // Only a change of state is logged, so repeated callbacks with the same value log
            // once. IsPaused starts false, so an initial false logs nothing.
            if (IsPaused != value)
            {
                if (value)
                {
                    LogApplicationBackgrounded();
                }
                else
                {
                    LogApplicationForegrounded();
                }

                IsPaused = value;
            }
        }

        protected virtual void ConfigureApplication()
        {
            DisableMultiTouchUI();
            DisableScreenSleep();
            ConfigureAtlas();
            InitializeInput();
        }

        protected void DisableMultiTouchUI()
        {
            Input.multiTouchEnabled = false;
        }

        private void DisableScreenSleep()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        private void ConfigureAtlas()
        {
            // Reads the configuration model, which must already have run its Awake; before that,
            // AtlasVersionNumber is null.
            CoreTechContext.Atlas.Version = Get<IApplicationConfigurationModel>().AtlasVersionNumber;
            CoreTechContext.Atlas.TimeoutSeconds = 20;
        }

        private void InitializeInput()
        {
            EventInputSystem = EventSystem.current;
            // EventSystem.current is null when no EventSystem is active, and this line then
            // throws. ToggleInput later uses both fields.
            InputModule = EventInputSystem.gameObject.GetComponent<BaseInputModule>();
        }

        public string TermsAndConditionsUrl { get; protected set; }

        public string PrivatePolicyUrl { get; protected set; }

        public int ReinitInterval { get; protected set; }

        public long ServerTimeOffset { get; protected set; }

        public bool DisplayFeedbackButton { get; protected set; }

        public bool IsAwaitingRestart { get; protected set; }

        public bool IsRestartEnabled { get; protected set; }

        public event Action RestartRequired;

        /// <summary>
        /// While restarts are disabled, the request is remembered in IsAwaitingRestart and replayed
        /// by EnableRestart. Otherwise the flag is cleared and RestartRequired fires if there are
        /// any subscribers.
        /// </summary>
        public void RestartApplication()
        {
            if (IsRestartEnabled)
            {
                IsAwaitingRestart = false;

                if (RestartRequired != null)
                {
                    RestartRequired();
                }
            }
            else
            {
                IsAwaitingRestart = true;
            }
        }

        public void EnableRestart(bool forceRestart = false)
        {
            IsRestartEnabled = true;

            // forceRestart fires a restart even when none is pending.
            if (IsAwaitingRestart || forceRestart)
            {
                RestartApplication();
            }
        }

        public void DisableRestart()
        {
            IsRestartEnabled = false;
        }

        public void QuitApplication()
        {
            // Input is turned off before the close is logged and the delay starts, so no input is
            // handled during the one-second wait.
            DisableInput();
            LogCloseApplication();
            StartCoroutine(WaitToExit());
        }

        protected virtual System.Collections.IEnumerator WaitToExit()
        {
            yield return new WaitForSeconds(DelayBeforeQuitingApplication);

            // On iPhone the coroutine ends without calling Quit, and the app stays open with input
            // disabled.
            if (UnityEngine.Application.platform != RuntimePlatform.IPhonePlayer)
            {
                UnityEngine.Application.Quit();
            }
        }

        public long ServerTime
        {
            get
            {
                var epochDateTime = (long) (DateTime.UtcNow - Epoch).TotalMilliseconds;

                // Subtracts the offset stored at init, e.g. 1,000,000 device ms and a 500 ms offset
                // give 999,500; the offset is 0 before init data arrives.
                return epochDateTime - ServerTimeOffset;
            }
        }

        public BindableProperty<bool> InputEnabled
        {
            get { return _inputEnabled; }
        }

        public void EnableInput()
        {
            // Updates the bindable flag and both input components together, whereas ToggleInput
            // alone changes only the components.
            _inputEnabled.Value = true;
            ToggleInput(true);
        }

        public void DisableInput()
        {
            _inputEnabled.Value = false;
            ToggleInput(false);
        }

        /// <summary>
        /// Requires InitializeInput to have run first, because both fields are null before that.
        /// </summary>
        protected void ToggleInput(bool value)
        {
            EventInputSystem.enabled = value;
            InputModule.enabled = value;
        }

        public BindableProperty<bool> UIEnabled
        {
            get { return _uiEnabled; }
        }

        public void EnableUI()
        {
            // UI enabling changes only the bindable value; no Unity components are touched.
            _uiEnabled.Value = true;
        }

        public void DisableUI()
        {
            _uiEnabled.Value = false;
        }

        public event Action<string, string> LocationChanged;

        public BindableProperty<string> PreviousLocation
        {
            get { return _previousLocation; }
        }

        public BindableProperty<string> CurrentLocation
        {
            get { return _currentLocation; }
        }

        public void ChangeLocation(string value)
        {
            // Previous takes the old current value before current changes, and the event receives
            // the new value first. Moving from Lobby to Shop raises (Shop, Lobby). Changing to the
            // same name still raises the event, with both values equal.
            _previousLocation.Value = _currentLocation.Value;
            _currentLocation.Value = value;

            if (LocationChanged != null)
            {
                LocationChanged(_currentLocation.Value, _previousLocation.Value);
            }
        }

        private EnvironmentType Environment
        {
            get
            {
                return Get<IApplicationConfigurationModel>().Environment;
            }
        }

        private string AtlasHost
        {
            get
            {
                return Get<IApplicationConfigurationModel>().AtlasHost;
            }
        }

        public IPromise Startup()
        {
            // OnStartupComplete receives the init data together with an outcome promise, and it
            // dispatches that outcome itself once its setup is done.
            return new ConditionalPromiseWrapper<IInitData>(DoStartupCall()).Condition(OnStartupComplete);
        }

        private IPromise<IInitData> DoStartupCall()
        {
            string token;
            
            // A token saved under ApiTokenKey takes precedence. Otherwise the device's legacy
            // token for the current environment's name is used.
            if (Get<IPersistentStoreModel>().GetValueWithKey(ApiTokenKey, out token))
            {
                Log.Debug(this, "API Token (Unity) loaded");
            }
            else
            {
                token = CoreTechContext.App.Device.GetLegacyToken(Environment.AsString());
                Log.Debug(this, "API Token (AIR) loaded");
            }
            
            // Environment and AtlasHost are read from the configuration model each time this call
            // runs.
            return CoreTechContext.Atlas.Init(Environment, AtlasHost, initToken: token);
        }

        private void OnStartupComplete(IInitData data, IPromise outcome)
        {
            // The Faye settings and the wallets are set up before the outcome is dispatched, so
            // anything waiting on Startup sees both ready.
            Get<IFayeModel>().FayeConfiguration = data.Settings.Faye;
           
            InitializePayments();
            
            // A blocked account starts up too: the preloader reads its status and shows it.
            outcome.Dispatch();
        }
        
        public IEnumerable<IAbTest> AbTesting { get; protected set; }

        public string GetAbTestByKey(string key)
        {
            // Returns the value of the first test whose ExperimentName matches key exactly,
            // comparing ordinally and case-sensitively, or null if none matches. AbTesting is null
            // until init data arrives, so calling this earlier throws.
            foreach (var test in AbTesting)
            {
                if(string.Equals((test.ExperimentName),key))
                {
                    return test.Value;
                }
            }

            return null;
        }

        private void InitializePayments()
        {
            // The wallet is initialized before its balance is synchronized.
            Get<IWalletModel>().InitializeWallet();
            Get<IWalletModel>().SynchronizeDisplayBalance();
            // The shop's wallet model (the balance bar and the payment screens) shows it too.
            Get<Mvp.Models.IWalletModel>().SynchronizeDisplayBalance();

        }

        private void LogCloseApplication()
        {
            Get<IAnalyticsModel>().LogCloseApplication();
        }

        private void LogApplicationBackgrounded()
        {
            Get<IAnalyticsModel>().LogApplicationBackgrounded();
        }

        private void LogApplicationForegrounded()
        {
            Get<IAnalyticsModel>().LogApplicationForegrounded();
        }

        private void StartCoroutine(System.Collections.IEnumerator enumerator)
        {
            // Hands the enumerator to the shared Scheduler singleton, which is how WaitToExit
            // runs.
            Scheduler.Instance.SubmitCoroutine(enumerator);
        }
    }
}
