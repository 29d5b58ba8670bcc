/*
 * Model that holds application-wide flow flags as bindable properties, each with methods to set
 * it. Awake makes failed assertions throw and sets up logging: when the application configuration
 * enables the debug console it adds a console log target and creates the debug console and stats
 * monitor from the assigned prefabs, otherwise it switches off Unity's default logger. Native and
 * buffered log targets are added in both cases. Reset clears most flags and then the base lambdas.
 */
using JalraTo.Debug.Commands;
using SelneTia.Framework.Mvp.Models.ApplicationConfiguration;
using SelneTia.Framework.Mvp.Models.Native;

using SelneTia.Framework.Debug;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Logging;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Core.Promises;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

using Logger = SelneTia.CyleBex.Core.Logging.Logger;

namespace SelneTia.Framework.Mvp.Models
{
    public class ApplicationFlowModel : ModelBehaviour, IModel
    {
        /// <summary>
        /// Instantiated only when the debug console is enabled, and must be assigned in that case.
        /// </summary>
        [SerializeField] public GameObject DebugConsole;

        [SerializeField]
        public GameObject StatsMonitor;

        /// <summary>
        /// Public field cleared by Reset; nothing in this class sets it to true.
        /// </summary>
        public bool PaymentResumptionAttempted;

        #region Fields

        /// <summary>
        /// Each flag starts false; views read them through the BindableProperty getters and only
        /// the methods below write them.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isFacebookFlowEnabled = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isShopFlowEnabled = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isLoadingScreen = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isLobbyScreen = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isGameScreen = new MutableBindableProperty<bool>(false);

        private readonly MutableBindableProperty<bool> _isNetworkLoss = new MutableBindableProperty<bool>(false);

        #endregion

        #region Unity life cycle.

        public void Awake()
        {
            // Makes failed UnityEngine.Assertions checks throw an AssertionException instead of
            // only logging.
            Assert.raiseExceptions = true;

            InitLogging();
        }

        private void InitLogging()
        {
            if (ApplicationConfigurationStorage.Instance.DebugConsoleEnabled)
            {
                // The console target is added before the native and buffered targets.
                Logger.Instance.AddLogTarget(new ConsoleLogTarget());
                DebugConsoleManager.Create(Instantiate(DebugConsole));
                Instantiate(StatsMonitor);
            }
            else
            {
                // Only Unity's logger is turned off; the targets added below still go into the
                // custom Logger.
                UnityEngine.Debug.logger.logEnabled = false;
            }

            Logger.Instance.AddLogTarget(new NativeLogTarget());
            Logger.Instance.AddLogTarget(BufferedLogTarget.Instance);
            // Static setting on the buffered target class, applied after that target has been
            // added.
            BufferedLogTarget.ErrorTruncationLength = 200;

            // Set in both branches, whether or not the debug console is enabled.
            Scheduler.VerboseLog = true;
        }

        #endregion Unity life cycle.

        #region Methods

        public override void Reset()
        {
            DisableShopFlow();
            DisableLoadingFlow();
            DisableNetworkLoss();
            DisableLobbyFlow();
            SetFacebookFlowState(false);

            PaymentResumptionAttempted = false;

            // Called last, after the flags are cleared; IsGameScreen is not changed by Reset.
            base.Reset();
        }

        #endregion

        #region IsFacebookFlowEnabled

        public BindableProperty<bool> IsFacebookFlowEnabled
        {
            get
            {
                return _isFacebookFlowEnabled;
            }
        }

        public void SetFacebookFlowState(bool facebookState)
        {
            // Unlike the other flags, this one is set from a single method taking the new value.
            _isFacebookFlowEnabled.Value = facebookState;
        }

        #endregion

        #region IsShopFlowEnabled

        public BindableProperty<bool> IsShopFlowEnabled
        {
            get
            {
                return _isShopFlowEnabled;
            }
        }

        public void EnableShopFlow()
        {
            _isShopFlowEnabled.Value = true;
        }

        public void DisableShopFlow()
        {
            _isShopFlowEnabled.Value = false;
        }

        #endregion

        #region IsLoadingScreen

        public BindableProperty<bool> IsLoadingScreen
        {
            get
            {
                return _isLoadingScreen;
            }
        }

        public void EnableLoadingFlow()
        {
            _isLoadingScreen.Value = true;
        }

        public void DisableLoadingFlow()
        {
            _isLoadingScreen.Value = false;
        }

        #endregion

        #region IsLobbyScreen

        public BindableProperty<bool> IsLobbyScreen
        {
            get { return _isLobbyScreen; }
        }

        public void EnableLobbyFlow()
        {
            _isLobbyScreen.Value = true;
        }

        public void DisableLobbyFlow()
        {
            _isLobbyScreen.Value = false;
        }

        #endregion

        #region IsNetworkLoss

        public BindableProperty<bool> IsNetworkLoss
        {
            get
            {
                return _isNetworkLoss;
            }
        }

        public void EnableNetworkLoss()
        {
            _isNetworkLoss.Value = true;
        }

        public void DisableNetworkLoss()
        {
            _isNetworkLoss.Value = false;
        }

        #endregion

        #region IsGameLobby

        public BindableProperty<bool> IsGameScreen
        {
            get
            {
                return _isGameScreen;
            }
        }

        public void EnableGameFlow()
        {
            // The screen flags are set independently, so lobby, loading and game can all be true
            // at once.
            _isGameScreen.Value = true;
        }

        public void DisableGameFlow()
        {
            _isGameScreen.Value = false;
        }

        #endregion
    }
}
