/*
 * Connects the app's game session to a single lazily fetched GDK component and turns GDK events
 * into server calls, wallet and jackpot updates, and the model's own events. StartGame runs a
 * promise chain that may fetch the game configuration by tile, then loads the game assets and the
 * common assets. CreateGame must come after it, because it subscribes to GDK and application
 * events, creates the game and then writes to CurrentConfiguration. DestroyGame (also reached from
 * EndGame and Reset) removes those same subscriptions. Every error goes through DispatchError, and
 * a toggling flag pairs two round-presentation signals before waiting-for-lobby begins.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Game.Service;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Mvp.Models.Wallet;
using SelneTia.Framework.Promises.Impl;
using SelneTia.CyleBex.Core.Logging;
using Elrorex.Gdk;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Payload;
using IJackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.IJackpotsModel;
using GdkErrorLevel = Elrorex.Gdk.ErrorLevel;

namespace SelneTia.Framework.Mvp.Models.Game.Impl
{
    public class GdkModel : Model, IGdkModel
    {
        /// <summary>
        /// Stays null until the Gdk property is first read, which fills it from
        /// GdkComponent.Instance.
        /// </summary>
        private IGdkComponent _gdkComponent;
        /// <summary>
        /// Flips on each OnRoundPresented call, so the second call of a pair is the one that acts.
        /// InitializeLocals sets it back to false.
        /// </summary>
        private bool _canClearRecovery;
        private MutableBindableProperty<LoadingStatus> _currentLoadingStatus = new MutableBindableProperty<LoadingStatus>();
        private MutableBindableProperty<bool> _sceneLoaded = new MutableBindableProperty<bool>();

        private MutableBindableProperty<bool> _isDebugEnabled = new MutableBindableProperty<bool>();
        private MutableBindableProperty<bool> _isAdvancedDebugEnabled = new MutableBindableProperty<bool>();
        private MutableBindableProperty<bool> _isJackpotDebugEnabled = new MutableBindableProperty<bool>();

        /// <summary>
        /// Started by LogGameStartedLoading or LogGameStartedReloading and stopped in
        /// LogLoadingTime, so a start call has to run before any loading time is logged.
        /// </summary>
        private Stopwatch _stopwatch;

        /// <summary>
        /// The first read caches the singleton instance, and every later read returns that cached
        /// reference.
        /// </summary>
        private IGdkComponent Gdk
        {
            get
            {
                if (_gdkComponent == null)
                {
                    _gdkComponent = GdkComponent.Instance;
                }

                return _gdkComponent;
            }
        }

        /// <summary>
        /// Tears the game down only if the GDK is running or the scene is marked loaded. Unlike
        /// EndGame, it leaves CurrentSession and the server model untouched.
        /// </summary>
        public override void Reset()
        {
            if (Gdk.IsRunning || SceneLoaded.Value)
            {
                DestroyGame();
            }
        }

        #region IGdkModel Members & Public

        public event Action<IBetConfiguration> CurrentBetChanged;
        public event Action PlayStarted;
        public event Action RestartStarted;
        public event Action PlayEnded;
        public event Action WaitingForLobby;
        public event Action BalanceInsufficient;
        public event Action RestartCompleted;
        public event Action FeatureStarted;
        public event Action FeatureEnded;
        public event Action<GdkError> Error;
        public event Action<long[]> JackpotValuesChanged;

        public long CurrentGameWin { get; private set; }
        public bool IsWaitingForLobby { get; private set; }
        public bool IsAutospinning { get { return Gdk.IsAutospinning; } }
        public bool IsPlaying { get { return Gdk.IsPlaying; } }
        public bool IsGameRestarting { get { return Gdk.IsRestarting; } }
        public bool IsInputEnabled { get { return Gdk.IsInputEnabled; } set { Gdk.IsInputEnabled = value; } }
        public bool IsPendingRestart { get { return Gdk.IsPendingRestart; } }
        public long CurrentJackpotWin { get; private set; }

        public IGameSession CurrentSession { get; private set; }
        /// <summary>
        /// This property and the three below derive from CurrentSession and give null, or 0 for the
        /// token, when there is no session, for example after EndGame or a failed SelectGame.
        /// </summary>
        public IGameConfiguration CurrentGame { get { return CurrentSession == null ? null : CurrentSession.Game; } }
        public IBetConfiguration CurrentBet { get { return CurrentSession == null ? null : CurrentSession.Bet; } }
        public ISelectedGameConfigurationDecorator CurrentConfiguration { get { return CurrentSession == null ? null : CurrentSession.Configuration; } }
        public long CurrentToken { get { return CurrentSession == null ? 0 : CurrentSession.Token; } }

        public BindableProperty<LoadingStatus> CurrentLoadingStatus { get { return _currentLoadingStatus; } }
        public MutableBindableProperty<bool> SceneLoaded { get { return _sceneLoaded; } }

        private void StartWaitingForLobby()
        {
            // Set before the event is raised, so handlers already read IsWaitingForLobby as true.
            IsWaitingForLobby = true;
            if (WaitingForLobby != null)
            {
                WaitingForLobby();
            }
        }

        public void StopWaitingForLobby()
        {
            IsWaitingForLobby = false;
            // Ending the wait also tells the GDK to clear its recovery data.
            OnClearRecovery();
        }

        public void StopAutospins()
        {
            Gdk.IsAutospinning = false;
        }

        /// <summary>
        /// Sends the GDK both the ticker values and the target values, so the displayed jackpots
        /// can jump into range. Listeners get only the targets. It needs CurrentBet to be non-null,
        /// and it does nothing when the jackpots model reports no in-game tiers.
        /// </summary>
        private void ResetJackpots()
        {
            IEnumerable<IJackpotTierDecorator> inGameTiers;
            if (Get<IJackpotsModel>().TryGetInGameJackpotTiers(CurrentGame, CurrentBet.TotalBet, out inGameTiers))
            {
                long[] currentValues = inGameTiers.Select(GetTiersCurrentValue).ToArray();
                long[] targetValues = inGameTiers.Select(GetTiersTargetValue).ToArray();

                if (JackpotValuesChanged != null)
                {
                    JackpotValuesChanged(targetValues);
                }

                Gdk.ResetJackpots(currentValues, targetValues);
            }
        }

        public void StopAutoSpinningAndDisableGDKInput()
        {
            Gdk.IsAutospinning = false;
            Gdk.IsInputEnabled = false;
        }

        public void ReenableGDKInput()
        {
            Gdk.IsInputEnabled = true;
        }

        /// <summary>
        /// Lighter than ResetJackpots: only target values go to listeners and the GDK, and the
        /// ticker values the game is showing are left alone.
        /// </summary>
        private void UpdateJackpots()
        {
            IEnumerable<IJackpotTierDecorator> inGameTiers;
            if (Get<IJackpotsModel>().TryGetInGameJackpotTiers(CurrentGame, CurrentBet.TotalBet, out inGameTiers))
            {
                long[] targetValues = inGameTiers.Select(GetTiersTargetValue).ToArray();
                if (JackpotValuesChanged != null)
                {
                    JackpotValuesChanged(targetValues);
                }

                Gdk.UpdateJackpots(targetValues);
            }
        }

        private long GetTiersCurrentValue(IJackpotTierDecorator tier)
        {
            // Scalable tiers are multiplied by the bet-dependent factor. For example, a ticker of
            // 500 with factor 3 gives 1500, while a non-scalable tier stays at 500.
            return tier.IsScalable ? tier.TickerValue * GetTiersScalingFactor(tier) : tier.TickerValue;
        }

        private long GetTiersTargetValue(IJackpotTierDecorator tier)
        {  
            return tier.IsScalable ? tier.CurrentValue * GetTiersScalingFactor(tier) : tier.CurrentValue; 
        }

        private long GetTiersScalingFactor(IJackpotTierDecorator tier)
        {
            // The factor comes from the current line bet and game id, so both CurrentBet and
            // CurrentGame must be set.
            return tier.GetScalingFactorForBet(CurrentBet.LineBet, CurrentGame.GameId);
        }

        public void SetMuted(bool isMuted)
        {
            Gdk.SetMuted(isMuted);
        }
        #endregion

        #region Initialisation & Game
        public IPromise StartGame(IGameSession session)
        {
            CurrentSession = session;
            // SelectGame is chained with the flag !session.HasConfiguration, then game assets,
            // then common assets. The session is stored first because every step reads it through
            // CurrentSession.
            Promises.Impl.PromiseChain promiseChain = new Promises.Impl.PromiseChain();
            promiseChain.Chain(SelectGame, !session.HasConfiguration).Chain(LoadCurrentGameAssets).Chain(LoadCommonAssets);

            return promiseChain.Do();
        }

        private IPromise SelectGame()
        {
            // Requests the configuration by the session's tile id. The result handlers are
            // attached to the core promise, and the wrapper adapts it to the framework's IPromise.
            SelneTia.CyleBex.Core.Promises.IPromise<ISelectedGameConfiguration> selectGame = CoreTechContext.Atlas.SelectGame(CurrentSession.TileId);
            selectGame.Then(OnSelectGameComplete).Fail(OnSelectGameFailed);
            return new PromiseWrapper<ISelectedGameConfiguration>(selectGame);
        }

        private void OnSelectGameComplete(ISelectedGameConfiguration data)
        {
            // The raw configuration is wrapped in a decorator and stored on the session before the
            // jackpots model starts, which is given the session's game and bet.
            ISelectedGameConfigurationDecorator config = new SelectedGameConfigurationDecorator(data);
            CurrentSession.SetConfiguration(config);
            Get<IJackpotsModel>().StartGame(CurrentGame, CurrentBet);
        }

        private void OnSelectGameFailed(Exception exception)
        {
            // On failure the session is dropped, so CurrentGame, CurrentBet and
            // CurrentConfiguration read null from then on.
            CurrentSession = null;
        }

        private IPromise LoadCurrentGameAssets()
        {
            return Get<IGameAssetsModel>().LoadAsset(CurrentGame, true);
        }

        private IPromise LoadCommonAssets()
        {
            ICommonAsset commonAsset = Get<IGameAssetsModel>().DefaultCommonAsset;
            return Get<IGameAssetsModel>().LoadAsset(commonAsset, true);
        }

        public virtual void CreateGame()
        {
            // Locals are reset and both sets of callbacks are attached before Gdk.CreateGame, so
            // events the GDK raises during creation reach these handlers. The load stopwatch
            // starts just before creation.
            InitializeLocals();
            AddCallbacks();
            AddApplicationCallbacks();
            LogGameStartedLoading();
            Gdk.CreateGame(CreateConfiguration());

            // Needs CurrentConfiguration to be non-null, meaning StartGame's selection succeeded
            // or the session already carried a configuration.
            CurrentConfiguration.ApplyRecover = false;
        }

        private void InitializeLocals()
        {
            // Resetting the flag makes round-presentation pairing start fresh for each created
            // game.
            _canClearRecovery = false;
            _currentLoadingStatus.Set(LoadingStatus.Started);
            IsWaitingForLobby = false;
            CurrentGameWin = 0;
            CurrentJackpotWin = 0;
        }

        /// <summary>
        /// Each subscription here has a matching removal in RemoveCallbacks. Because these are +=
        /// subscriptions, one left out there would stack duplicate handlers across repeated
        /// CreateGame calls.
        /// </summary>
        private void AddCallbacks()
        {
            Gdk.Loaded += OnLoaded;
            Gdk.RecoveryStatusChanged += OnRecoveryStatusChanged;
            Gdk.CurrentBetChanged += OnCurrentBetChanged;
            Gdk.PlayStarted += OnPlayStarted;
            Gdk.RoundStarted += OnRoundStarted;
            Gdk.JackpotTriggered += OnJackpotTriggered;
            Gdk.JackpotReadyForCollection += OnJackpotReadyForCollection;
            Gdk.RoundEnded += OnRoundEnded;
            Gdk.RoundPresented += OnRoundPresented;
            Gdk.PlayEnded += OnPlayEnded;
            Gdk.BalanceInsufficient += OnBalanceInsufficient;
            Gdk.Error += OnError;
            Gdk.RestartStarted += OnRestartStarted;
            Gdk.RestartEnded += OnRestartEnded;
            Gdk.FeatureStarted += OnFeatureStarted;
            Gdk.FeatureEnded += OnFeatureEnded;
            Gdk.Log += OnLog;
            OnAddCallbacks();
        }

        /// <summary>
        /// Hook for subclasses to attach more handlers. It runs after the built-in subscriptions.
        /// </summary>
        protected virtual void OnAddCallbacks()
        {
        }

        private GdkConfiguration CreateConfiguration()
        {
            return Get<IGameConfigurationModel>().CreateConfiguration();
        }

        public virtual void EndGame(bool immediate = false)
        {
            // The session is cleared and the server model told before the GDK is destroyed.
            CurrentSession = null;
            Get<IGameServerModel>().EndGame();
            DestroyGame(immediate);
        }

        public void DestroyGame(bool immediate = false)
        {
            // Unsubscribing happens after the GDK destroy call, so events raised during
            // destruction still reach the handlers.
            Gdk.DestroyGame(immediate);
            RemoveCallbacks();
            RemoveApplicationCallbacks();
        }

        private void RemoveCallbacks()
        {
            Gdk.Loaded -= OnLoaded;
            Gdk.RecoveryStatusChanged -= OnRecoveryStatusChanged;
            Gdk.CurrentBetChanged -= OnCurrentBetChanged;
            Gdk.PlayStarted -= OnPlayStarted;
            Gdk.RoundStarted -= OnRoundStarted;
            Gdk.JackpotTriggered -= OnJackpotTriggered;
            Gdk.JackpotReadyForCollection -= OnJackpotReadyForCollection;
            Gdk.RoundEnded -= OnRoundEnded;
            Gdk.RoundPresented -= OnRoundPresented;
            Gdk.PlayEnded -= OnPlayEnded;
            Gdk.BalanceInsufficient -= OnBalanceInsufficient;
            Gdk.Error -= OnError;
            Gdk.RestartStarted -= OnRestartStarted;
            Gdk.RestartEnded -= OnRestartEnded;
            Gdk.FeatureStarted -= OnFeatureStarted;
            Gdk.FeatureEnded -= OnFeatureEnded;
            Gdk.Log -= OnLog;
            OnRemoveCallbacks();
        }

        protected virtual void OnRemoveCallbacks()
        {
        }
        #endregion

        #region Gdk Callbacks
        private void OnLoaded()
        {
            // The elapsed load time is logged on every Loaded event.
            LogGameLoadingComplete();

            // The first jackpot push and the move to Complete happen only while the status is
            // still Started. If a recovery status has already replaced it, both are skipped.
            if (_currentLoadingStatus.Value == LoadingStatus.Started)
            {
                UpdateJackpots();
                _currentLoadingStatus.Set(LoadingStatus.Complete);
            }
            Get<IAnalyticsModel>().LogGameWrapperLoadingCompleted(CurrentGame.GameId);
        }
        private void OnRecoveryStatusChanged(RecoveryStatusPayload payload)
        {
            // RecoveryPoint and Complete both map to RecoveryComplete, and the six failure
            // statuses map to RecoveryFailed. Unrecognised statuses only log a warning and leave
            // the loading status as it was.
            switch (payload.Status)
            {
                case RecoveryStatus.RecoveryPoint:
                case RecoveryStatus.Complete:
                    _currentLoadingStatus.Set(LoadingStatus.RecoveryComplete);
                    break;
                case RecoveryStatus.Entered:
                    _currentLoadingStatus.Set(LoadingStatus.RecoveryEntered);
                    break;
                case RecoveryStatus.CorruptedRecoveryBlob:
                case RecoveryStatus.DecryptionFailed:
                case RecoveryStatus.MaxRetriesReached:
                case RecoveryStatus.TimeOut:
                case RecoveryStatus.UnknownError:
                case RecoveryStatus.FatalError:
                    _currentLoadingStatus.Set(LoadingStatus.RecoveryFailed);
                    IRecoveryAssetService recoveryAssetService = Get<IRecoveryAssetService>();
                    // Recovery data is sent to the server before it is cleared locally, using the
                    // file name from the GDK's initial configuration.
                    recoveryAssetService.SendRecoveryDataToServer(CurrentGame);
                    recoveryAssetService.ClearRecoveryData(CurrentGame, Gdk.InitialConfiguration.GameDataFileName);
                    break;
                default:
                    Log.Warn(this, string.Format("Recovery returned unknown error status ({0})", payload.Status));
                    break;
            }
            LogRecoveryStatusEvent(payload.Status);
        }

        private void LogRecoveryStatusEvent(RecoveryStatus status)
        {
            // Every recovery status except Complete is reported to analytics, unknown ones
            // included.
            if (status != RecoveryStatus.Complete)
            {
                Get<Analytics.Impl.AnalyticsModel>().LogGDKRecoveryStatus((int)status, CurrentGame.InternalName);
            }
        }

        /// <summary>
        /// These application subscriptions are mirrored in RemoveApplicationCallbacks, which
        /// DestroyGame calls.
        /// </summary>
        private void AddApplicationCallbacks()
        {
            Get<IWalletModel>().ServerBalance.OnChange += OnServerBalanceChanged;
            Get<IJackpotsModel>().JackpotsUpdated += OnJackpotsUpdated;
        }

        private void RemoveApplicationCallbacks()
        {
            Get<IWalletModel>().ServerBalance.OnChange -= OnServerBalanceChanged;
            Get<IJackpotsModel>().JackpotsUpdated -= OnJackpotsUpdated;
        }

        private void OnServerBalanceChanged(long value)
        {
            // Keeps the GDK's balance in step with every server balance change while the game
            // exists.
            Gdk.SetBalance(value);
        }

        private void OnJackpotsUpdated()
        {
            UpdateJackpots();
        }

        private void OnCurrentBetChanged(long totalBet)
        {
            // The session bet is updated first, because the jackpot check and the value
            // calculations below read CurrentBet.
            CurrentBet.ChangeTotalBet(totalBet);

            //NOTE: If bet has been changed, we need to reset the Jackpots so that they are in range,
            //      otherwise we will only update jackpot's target value. This is to avoid the jackpots
            //      showing 0 or any wrong values.
            if(Get<IJackpotsModel>().CurrentBetChanged(CurrentGame, CurrentBet))
            {
                ResetJackpots();
            }
            else
            {
                UpdateJackpots();
            }

            if (CurrentBetChanged != null)
                CurrentBetChanged(CurrentBet);
        }

        private void OnPlayStarted()
        {
            if (PlayStarted != null)
            {
                PlayStarted();
            }
        }

        /// <summary>
        /// At round start the wager comes off the displayed balance right away, the round token is
        /// stored and the per-round jackpot total goes back to zero before the bet is sent. Only
        /// failure of PlaceBet is handled.
        /// </summary>
        private void OnRoundStarted(RoundStartedPayload payload)
        {
            Get<IWalletModel>().DecrementDisplayBalance(payload.Wager);
            CurrentSession.Token = payload.Token;
            CurrentJackpotWin = 0;

            Get<IGameServerModel>().PlaceBet(payload).Fail(OnPlaceBetFailed);
        }

        private void OnPlaceBetFailed(Exception exception)
        {
            // Only the exception message is checked here, for the substring "Insufficient
            // balance". Any other failure becomes PlaceBetFailed.
            if (exception.Message.Contains("Insufficient balance"))
            {
                DispatchError(GdkError.InvalidBalanceError);
            }
            else
            {
                DispatchError(GdkError.PlaceBetFailed);
            }
        }

        private void OnJackpotTriggered(JackpotTriggeredPayload payload)
        {
            Log.Debug(this, "GDKEventQ: OnJackpotTriggered Token: {0}", payload.Token);
            Get<IGameServerModel>().TriggerJackpot(payload).Then(OnTriggerJackpotComplete).Fail(OnTriggerJackpotFailed);
        }

        private void OnTriggerJackpotComplete(IJackpotsWinData jackpotsWinData)
        {
            Log.Debug(this, "GDKEventQ: OnTriggerJackpotComplete: ({0}) Jackpot(s)", jackpotsWinData.JackpotWins.Count());
            // Only in-game progressive wins are forwarded to the GDK, and other win types count in
            // the log above but are skipped. Values add up since round start: wins of 100 and 250
            // give CurrentJackpotWin 350.
            foreach (IInGameProgressiveJackpotWin jackpotWin in jackpotsWinData.JackpotWins.OfType<IInGameProgressiveJackpotWin>())
            {
                CurrentJackpotWin += jackpotWin.Value;
                Log.Debug(this, "GDKEventQ: Sending Jackpot Win with ID {0} to the Game." , jackpotWin.Id);
                Gdk.JackpotWinAvailable(jackpotWin.Id, jackpotWin.TierPosition, jackpotWin.Value);
            }

            // Targets are refreshed after the wins are handed out.
            UpdateJackpots();
        }

        private void OnTriggerJackpotFailed(Exception exception)
        {
            DispatchError(GdkError.TriggerJackpotFailed);
        }

        private void OnJackpotReadyForCollection(JackpotReadyForCollectionPayload payload)
        {
            // Only failure is handled. On success nothing further is done here.
            Get<IGameServerModel>().CollectJackpot(payload).Fail(OnCollectJackpotFailed);
        }

        private void OnCollectJackpotFailed(Exception exception)
        {
            DispatchError(GdkError.CollectJackpotFailed);
        }

        private void OnRoundEnded(RoundEndedPayload payload)
        {
            // The win and token are recorded before settling. A successful settlement then counts
            // as one of the two OnRoundPresented signals.
            CurrentGameWin = payload.Win;
            CurrentSession.Token = payload.Token;
            Get<IGameServerModel>().SettleBet(payload).Then(OnSettleBetComplete).Fail(OnSettleBetFailed);
        }

        private void OnSettleBetComplete()
        {
            OnRoundPresented();

            // Jackpots are refreshed only if the GDK is still running when the settlement returns.
            if (Gdk.IsRunning)
            {
                UpdateJackpots();
            }
        }

        private void OnSettleBetFailed(Exception exception)
        {
            if (IsInsufficientBalanceException(exception))
            {
                DispatchError(GdkError.InvalidBalanceError);
            }
            else
            {
                DispatchError(GdkError.SettleBetFailed);
            }
        }

        /// <summary>
        /// A non-empty HTTP response body takes precedence over the exception message. For example,
        /// an HttpException whose body contains "Insufficient balance" returns true whatever its
        /// message says.
        /// </summary>
        private static bool IsInsufficientBalanceException(Exception exception)
        {
            string exceptionMessage = exception.Message;
            HttpException httpException = exception as HttpException;
            if (httpException != null && httpException.Response != null && !string.IsNullOrEmpty(httpException.Response.RawData))
            {
                exceptionMessage = httpException.Response.RawData;
            }

            return exceptionMessage.Contains("Insufficient balance");
        }

        /// <summary>
        /// Both the GDK RoundPresented event and a successful settlement call this. Whichever comes
        /// second pushes the server balance to the GDK, starts waiting for the lobby and resets the
        /// flag, so the two may arrive in either order.
        /// </summary>
        private void OnRoundPresented()
        {
            if (_canClearRecovery)
            {
                Gdk.SetBalance(Get<IWalletModel>().ServerBalance.Value);

                StartWaitingForLobby();
                _canClearRecovery = false;
            }
            else
            {
                _canClearRecovery = true;
            }
        }

        private void OnClearRecovery()
        {
            Gdk.ClearRecoveryData();
        }

        private void OnPlayEnded()
        {
            if (PlayEnded != null)
            {
                PlayEnded();
            }
        }

        private void OnBalanceInsufficient(BalanceInsufficientPayload payload)
        {
            if(BalanceInsufficient != null)
            {
                BalanceInsufficient();
            }
        }

        private void OnError(GdkError error)
        {
            DispatchError(error);
        }

        private void OnRestartStarted()
        {
            LogGameStartedReloading();
            if (RestartStarted != null)
            {
                RestartStarted();
            }
        }

        private void OnRestartEnded()
        {
            LogGameReloadingComplete();
            UpdateJackpots();
            if (RestartCompleted != null)
            {
                RestartCompleted();
            }
        }

        private void OnFeatureStarted()
        {
            if (FeatureStarted != null)
            {
                FeatureStarted();
            }
        }

        private void OnFeatureEnded()
        {
            if (FeatureEnded != null)
            {
                FeatureEnded();
            }
        }

        private void OnLog(string message)
        {
            Log.Info("GDK", message);
        }

        /// <summary>
        /// Information-level errors are dropped: they are neither timed nor raised. Any other level
        /// goes to LogGameLoadingFailed and then to Error subscribers.
        /// </summary>
        private void DispatchError(GdkError error)
        {
            if (error.Level != GdkErrorLevel.Information)
            {
                LogGameLoadingFailed(error.Code);
                if (Error != null)
                {
                    Error(error);
                }
            }
        }

        private void LogGameStartedLoading()
        {
            _stopwatch = Stopwatch.StartNew();
        }

        private void LogGameLoadingComplete()
        {
            LogLoadingTime();
        }

        private void LogGameLoadingFailed(int error)
        {
            // Only loading and restart errors stop the stopwatch and log a failed load time. Other
            // error codes leave it running.
            if (error == GdkError.LoadingError.Code ||
                error == GdkError.RestartGameError.Code)
            {
                LogLoadingTime(false, true);
            }
        }

        private void LogGameStartedReloading()
        {
            _stopwatch = Stopwatch.StartNew();
        }

        private void LogGameReloadingComplete()
        {
            LogLoadingTime(true);
        }

        private void LogLoadingTime(bool reload = false, bool failed = false)
        {
            _stopwatch.Stop();
            // Whole milliseconds become seconds rounded to two places, so 1234 ms gives 1.23.
            double totalTime = Math.Round(_stopwatch.ElapsedMilliseconds / 1000d, 2);

            if (IsDebugEnabled.Value)
            {
                // The word is built with "ed" appended: failed, reloaded or loaded, and failed
                // wins when both flags are set.
                Log.Debug(this, string.Format("GDK: Game {0}ed in {1} seconds", failed ? "fail" : reload ? "reload" : "load", totalTime));
            }
        }
        #endregion

        #region Debugging
        public BindableProperty<bool> IsDebugEnabled { get { return _isDebugEnabled; } }

        /// <summary>
        /// The basic debugger also switches GDK logging. The advanced and jackpot toggles below
        /// only set their properties.
        /// </summary>
        public void EnableInGameDebugger()
        {
            _isDebugEnabled.Value = true;
            Gdk.EnableLogging();
        }

        public void DisableInGameDebugger()
        {
            _isDebugEnabled.Value = false;
            Gdk.DisableLogging();
        }

        public BindableProperty<bool> IsAdvancedDebugEnabled { get { return _isAdvancedDebugEnabled; } }

        public void EnableAdvancedInGameDebugger()
        {
            _isAdvancedDebugEnabled.Value = true;
        }

        public void DisableAdvancedInGameDebugger()
        {
            _isAdvancedDebugEnabled.Value = false;
        }

        public BindableProperty<bool> IsJackpotDebugEnabled { get { return _isJackpotDebugEnabled; } }

        public void EnableJackpotInGameDebugger()
        {
            _isJackpotDebugEnabled.Value = true;
        }

        public void DisableJackpotInGameDebugger()
        {
            _isJackpotDebugEnabled.Value = false;
        }
        #endregion

        /// <summary>
        /// Set by RestartGameRequired and cleared as soon as RestartGame runs, whichever branch it
        /// takes.
        /// </summary>
        public bool IsRestartGameRequired { get; private set; }

        public void RestartGameRequired()
        {
            IsRestartGameRequired = true;
        }

        public void RestartGame()
        {
            IsRestartGameRequired = false;
            // When nothing is playing, the restart happens right away with a freshly built
            // configuration. During play it is allowed only once the round has finished and the
            // model waits for the lobby. Then it is scheduled after the spin and recovery data is
            // cleared.
            if (Gdk.IsPlaying)
            {
                if (IsWaitingForLobby)
                {
                    Gdk.RestartGameAfterSpin(CreateConfiguration());
                    Gdk.ClearRecoveryData();
                }
                else
                {
                    // A restart asked for mid-round becomes a RestartGameError through the normal
                    // error path, which also logs it as a failed load.
                    OnError(GdkError.RestartGameError);
                }
            }
            else
            {
                Gdk.RestartGame(CreateConfiguration());
            }
        }
    }
}
