/*
 * Holds application-wide flow flags that other code binds to or queries. They cover which screen
 * is showing, whether the shop, Facebook, notification, network-loss and watcher flows are on, and
 * several one-shot "reported" markers. Initialize sets up logging: Unity stack-trace levels and
 * scheduler verbosity depend on whether the debug console is enabled, and promise callback
 * exceptions go to both the Unity log and the event logger. Reset switches several flags back off.
 * The portrait-rotation flag is the only one kept in the persistent store rather than in a field,
 * and it is cleared on quit.
 */
namespace SelneTia.JalraTo.Mvp.Models
{
    using System;
    using JalraTo.Mvp.Models.CashmanAbTest;
    using JalraTo.Mvp.Models.Native;
    using CyleBex.Core.Promises;
    using CyleBex.Infrastructure.Logging;
    using Framework.Mvp;
    using Framework.Mvp.Models.Application.Impl;
    using Framework.Mvp.Models.PersistentStore;
    using UnityEngine;
    using Assets;
    using CashmanEventLogger;
    using CyleBex.Infrastructure.Jobs;
    using Selderen.Console;

    public class ApplicationFlowModel : Model, IApplicationFlowModel
    {
        /// <summary>
        /// Persistent store key for the rotation flag; a stored 1 means portrait was seen.
        /// </summary>
        private static readonly string RotationChangedToPortairtKey = "RotationChangedToPortrait";

        /// <summary>
        /// These three are plain bools, so unlike the bindable properties below, changing them
        /// notifies no one.
        /// </summary>
        private bool _isLobbyFirstLaunchReported;

        private bool _isLobbyReadyReported;

        private bool _isLobbyAnalyticsTranstionPerformed;

        private readonly MutableBindableProperty<bool> _isLobbyReadyForUser = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isFacebookFlowEnabled = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isShopFlowEnabled = new MutableBindableProperty<bool>(false);

        /// <summary>
        /// Notification display starts enabled; every other bindable flag starts false.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isNotificationDisplayEnabled = new MutableBindableProperty<bool>(true);

        private readonly MutableBindableProperty<bool> _isLoadingScreen = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isLobbyScreen = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isGameScreen = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isNetworkLoss = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isAllTilesDownloadedReported = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isWatchersEnabled = new MutableBindableProperty<bool>(false);

        public ApplicationFlowModel()
        {
        }

        protected virtual IEventLogger EventLogger
        {
            get
            {
                return Get<IEventLogger>();
            }
        }

        /// <summary>
        /// Looked up by its concrete type; it is used only by EnableShopFlow.
        /// </summary>
        private AssetModel AssetModel
        {
            get
            {
                return Get<AssetModel>();
            }
        }

        protected virtual IPersistentStoreModel PersistentStoreModel
        {
            get
            {
                return Get<IPersistentStoreModel>();
            }
        }

        protected virtual INativeModel NativeModel
        {
            get
            {
                return Get<INativeModel>();
            }
        }

        private ICashmanAbTestModel AbTestModel
        {
            get
            {
                return Get<CashmanAbTestModel>();
            }
        }

        protected override void Initialize()
        {
            this.InitLogging();
        }

        private void InitLogging()
        {
            // Shown that way, the branch only loads the DebugConsole resource and does nothing
            // else with it.
            if (ApplicationConfigurationStorage.Instance.DebugConsoleEnabled)
            {
                var debugConsole = Resources.Load<DebugConsole>("DebugConsole");

                if (debugConsole != null)
                {
                }
            }

            BufferedLogTarget.ErrorTruncationLength = 200;

            // OnCallbackException is static, so this handler receives callback exceptions from
            // promises anywhere in the app, not just from this model.
            BasePromise.OnCallbackException += this.OnCallbackExceptionBasePromise;

            // The production log settings apply exactly when the debug console is disabled.
            this.SetUnityLogSettings(!ApplicationConfigurationStorage.Instance.DebugConsoleEnabled);
        }

        /// <summary>
        /// logEnabled is turned on in both branches. The debug branch gives script-only stack
        /// traces for all four log types and verbose scheduler logging. The production branch drops
        /// stack traces for Log and Warning, keeps them script-only for Error and Exception,
        /// applies a log filter and turns verbose scheduler logging off.
        /// </summary>
        private void SetUnityLogSettings(bool productionSettings = false)
        {
            UnityEngine.Debug.unityLogger.logEnabled = true;
            if (!productionSettings)
            {
                UnityEngine.Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.ScriptOnly);
                UnityEngine.Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.ScriptOnly);
                UnityEngine.Application.SetStackTraceLogType(LogType.Error, StackTraceLogType.ScriptOnly);
                UnityEngine.Application.SetStackTraceLogType(LogType.Exception, StackTraceLogType.ScriptOnly);
                Scheduler.VerboseLog = true;
            }
            else
            {
                UnityEngine.Debug.unityLogger.filterLogType = (LogType)7;

                UnityEngine.Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
                UnityEngine.Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);
                UnityEngine.Application.SetStackTraceLogType(LogType.Error, StackTraceLogType.ScriptOnly);
                UnityEngine.Application.SetStackTraceLogType(LogType.Exception, StackTraceLogType.ScriptOnly);
                Scheduler.VerboseLog = false;
            }
        }

        /// <summary>
        /// The exception is logged to the Unity console first and then recorded under
        /// LoadingEvent.BasePromiseException.
        /// </summary>
        private void OnCallbackExceptionBasePromise(Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
            EventLogger.RecordExceptionEvent(LoadingEvent.BasePromiseException, ex);
        }

        /// <summary>
        /// Only shop, loading, network loss, lobby, Facebook, lobby-ready-reported and payment
        /// resumption are cleared. Game screen, notification display, watchers, tiles-downloaded,
        /// lobby-ready-for-user and first-launch keep their values. The lobby analytics transition
        /// is set back to performed before base.Reset runs.
        /// </summary>
        public override void Reset()
        {
            this.DisableShopFlow();
            this.DisableLoadingFlow();
            this.DisableNetworkLoss();
            this.DisableLobbyFlow();
            this.SetFacebookFlowState(false);
            this.SetLobbyReadyReported(false);
            this.PaymentResumptionAttempted = false; 

            // VAL-13351 Reset lobby transition to show lobby loading timer. Restart
            this.StartingLobbyAnalyticsTranstion();
            
            base.Reset();
        }

        public BindableProperty<bool> IsLobbyReadyForUser
        {
            get
            {
                return this._isLobbyReadyForUser;
            }
        }

        public void LobbyReadyForUserInput(bool isReady)
        {
            this._isLobbyReadyForUser.Value = isReady;
        }

        public BindableProperty<bool> IsFacebookFlowEnabled
        {
            get
            {
                return this._isFacebookFlowEnabled;
            }
        }

        public void SetFacebookFlowState(bool facebookState)
        {
            this._isFacebookFlowEnabled.Value = facebookState;
        }

        public BindableProperty<bool> IsShopFlowEnabled
        {
            get
            {
                return this._isShopFlowEnabled;
            }
        }

        /// <summary>
        /// Enabling the shop also clears the DownloadsPermitted flag on the asset scheduler.
        /// DisableShopFlow does not set that flag again.
        /// </summary>
        public void EnableShopFlow()
        {
            this._isShopFlowEnabled.Value = true;
            this.AssetModel.SchedulerClearFlag(global::SelneTia.JalraTo.Mvp.Models.Assets.Bundle.AssetBundleScheduleFlags.DownloadsPermitted);
        }

        public void DisableShopFlow()
        {
            this._isShopFlowEnabled.Value = false;
        }

        public BindableProperty<bool> IsNotificationDisplayEnabled
        {
            get
            {
                return this._isNotificationDisplayEnabled;
            }
        }

        public void EnableNotificationDisplay()
        {
            this._isNotificationDisplayEnabled.Value = true;
        }

        public void DisableNotificationDisplay()
        {
            this._isNotificationDisplayEnabled.Value = false;
        }

        public BindableProperty<bool> IsLoadingScreen
        {
            get
            {
                return this._isLoadingScreen;
            }
        }
        
        public void EnableLoadingFlow()
        {
            this._isLoadingScreen.Value = true;
        }

        public void DisableLoadingFlow()
        {
            this._isLoadingScreen.Value = false;
        }

        public BindableProperty<bool> IsLobbyScreen
        {
            get
            {
                return this._isLobbyScreen;
            }
        }

        public void EnableLobbyFlow()
        {
            this._isLobbyScreen.Value = true;
        }

        public void DisableLobbyFlow()
        {
            this._isLobbyScreen.Value = false;
        }

        public BindableProperty<bool> IsGameScreen
        {
            get
            {
                return this._isGameScreen;
            }
        }

        public void EnableGameFlow()
        {
            this._isGameScreen.Value = true;
        }

        public void DisableGameFlow()
        {
            this._isGameScreen.Value = false;
        }

        public BindableProperty<bool> IsNetworkLoss
        {
            get
            {
                return this._isNetworkLoss;
            }
        }

        public void EnableNetworkLoss()
        {
            this._isNetworkLoss.Value = true;
        }

        public void DisableNetworkLoss()
        {
            this._isNetworkLoss.Value = false;
        }

        /// <summary>
        /// Only SetLobbyFirstLaunchReported changes this value, and Reset leaves it untouched.
        /// </summary>
        public bool IsLobbyFirstLaunchReported
        {
            get
            {
                return this._isLobbyFirstLaunchReported;
            }
        }

        public BindableProperty<bool> IsAllTilesDownloadedReported
        {
            get
            {
                return this._isAllTilesDownloadedReported;
            }
        }

        public void SetAllTilesDownloadedReported(bool status)
        {
            this._isAllTilesDownloadedReported.Value = status;
        }
        
        /// <summary>
        /// Changed by SetLobbyReadyReported, including the false that Reset passes.
        /// </summary>
        public bool IsLobbyReadyReported
        {
            get
            {
                return this._isLobbyReadyReported;
            }
        }

        public void SetLobbyReadyReported(bool status)
        {
            this._isLobbyReadyReported = status;
        }

        public BindableProperty<bool> IsWatchersEnabled
        {
            get
            {
                return this._isWatchersEnabled;
            }
        }

        public void SetIsWatchersEnabled(bool status)
        {
            this._isWatchersEnabled.Value = status;
        }

        public void SetLobbyFirstLaunchReported(bool status)
        {
            this._isLobbyFirstLaunchReported = status;
        }

        /// <summary>
        /// Reset sets this back to false.
        /// </summary>
        public bool PaymentResumptionAttempted { get; set; }

        /// <summary>
        /// True from StartingLobbyAnalyticsTranstion until FinishedLobbyAnalyticsTranstion; Reset
        /// also sets it true.
        /// </summary>
        public bool IsLobbyAnalyticsTranstionPerformed
        {
            get { return _isLobbyAnalyticsTranstionPerformed; }
        }

        public void StartingLobbyAnalyticsTranstion()
        {
            _isLobbyAnalyticsTranstionPerformed = true;
        }
     
        public void FinishedLobbyAnalyticsTranstion()
        {
            _isLobbyAnalyticsTranstionPerformed = false;
        }

        /// <summary>
        /// Indicates if the rotation was changed to portrait by the user at any time during the app lifecycle. This
        /// flag will reset only after the app is closed, which also resets the PersistentStoreModel.
        /// </summary>
        public bool IsRotationChangedToPortrait
        {
            // Each read goes to the store and writes a line through NativeModel.Log, so the value
            // is never cached here.
            get
            {
                long data;
                this.PersistentStoreModel.GetValueWithKey(RotationChangedToPortairtKey, out data);
                var hasSwitchedToPortrait = data == 1;

                this.NativeModel.Log($"IsRotationChangedToPortrait:{hasSwitchedToPortrait.ToString()}");

                return hasSwitchedToPortrait;
            }
        }

        public void SetIsRotationChanged(string hasChanged)
        {
            // Only the exact lowercase string "true" stores 1. "True", "1" or null all store 0.
            var data = hasChanged == "true" ? 1L : 0L;

            this.NativeModel.Log($"SetIsRotationChanged:{hasChanged} {data.ToString()}");

            this.PersistentStoreModel.AddOrUpdateKeyAndValue(RotationChangedToPortairtKey, data);
        }

        /// <summary>
        /// Writing 0 under the key makes IsRotationChangedToPortrait read false afterwards.
        /// </summary>
        private void OnApplicationQuit()
        {
            this.PersistentStoreModel.AddOrUpdateKeyAndValue(RotationChangedToPortairtKey, 0L);
        }
    }
}
