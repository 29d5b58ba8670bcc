/*
 * Bridges a game runtime component (reached through `Gdk`) to the application's game, wallet,
 * jackpot, audio and analytics models. `CreateGame` resets state, subscribes to the runtime's
 * events and hands it a configuration assembled from the current game and bet settings. `EndGame`
 * tears all of that down again. During play, the runtime's round and jackpot events store
 * payloads, and a small server-state machine sends them to the server strictly in order: place
 * bet, optional jackpot trigger and collect, then settle. Subclasses supply the muting rules and
 * the audio subscription.
 */
using System;
using System.Linq;
using Elrorex.Gdk;
using Elrorex.Gdk.Canvas;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Payload;
using JetBrains.Annotations;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using IJackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.IJackpotsModel;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;
using Model = SelneTia.Framework.Mvp.Model;
using Exception = System.Exception;
using Promise = SelneTia.CyleBex.Core.Promises.Promise;

namespace SelneTia.Framework.Mvp.Models.Gdk
{
    public abstract partial class GdkModel : Model, IModel, IGdkModel
    {
        /// <summary>
        /// Re-raised to listeners of this model when the runtime reports the matching event, or
        /// when this model reaches that state itself.
        /// </summary>
        public event Action PlayStarted;
        public event Action PlayEnded;
        public event Action WaitingForLobby;
        public event Action BalanceInsufficient;
        public event Action<RecoveryStatus> RecoveryStatusChanged;
        public event Action<LoadingStatus> LoadingStatusChanged;
        public event Action RestartStarted;
        public event Action RestartEnded;
        public event Action<GdkError> Error;

        /// <summary>
        /// Step reached in the per-round server sequence. It starts at `SettleBetComplete`, so the
        /// first `RoundStarted` payload triggers a place-bet call.
        /// </summary>
        private ServerState _serverState = ServerState.SettleBetComplete;

        /// <summary>
        /// Cached on first use by the `Gdk` property so the locator is queried once.
        /// </summary>
        private GdkComponent _gdkComponent;
        private LoadingStatus _loadingStatus;

        private bool _isWaitingForLobby;

        /// <summary>
        /// Set by `RestartGameAfterSpin` and cleared when the runtime reports that the restart has
        /// started.
        /// </summary>
        private bool _restartGameAfterSpinScheduled;

        private readonly MutableBindableProperty<bool> _isDebugEnabled = new MutableBindableProperty<bool>();
        private readonly MutableBindableProperty<bool> _isAdvancedDebugEnabled = new MutableBindableProperty<bool>();

        /// <summary>
        /// Payloads waiting for their server call. Each is cleared once its call succeeds, so a
        /// non-null value means that step is still pending.
        /// </summary>
        private RoundStartedPayload _placeBetPayload;
        private JackpotTriggeredPayload _triggerJackpotPayload;
        private JackpotReadyForCollectionPayload _jackpotCollectPayload;
        private RoundEndedPayload _settleBetPayload;

        /// <summary>
        /// Flips on each round-presented signal, so the lobby wait starts only on every second call
        /// (see `OnRoundPresented`).
        /// </summary>
        private bool _canClearRecovery;

        /// <summary>
        /// Shared by load and reload timing. It is restarted at the start of each and stopped in
        /// `LogLoadingTime`.
        /// </summary>
        private System.Diagnostics.Stopwatch _stopwatch;

        public GdkModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
            : base(modelLocator, router, errorModel)
        {
        }

        #region Model Members

        protected override void Init()
        {
            // Lets muting follow application pause. The handler is removed again in `Destroy`.
            Locator.OnPause += OnApplicationPause;
        }


        protected override void Destroy()
        {
            Locator.OnPause -= OnApplicationPause;
        }

        private void OnApplicationPause(bool isPaused)
        {
            // Muting is only pushed when a game exists, because the runtime has nothing to mute
            // otherwise.
            if (GameModel.HasCurrentGame)
            {
                Gdk.SetMuted(GetMutedValue(isPaused));
            }
        }

        /// <summary>
        /// Subclasses decide the mute value for a given pause state.
        /// </summary>
        protected abstract bool GetMutedValue(bool isPaused);

        #endregion

        #region Gdk Properties

        /// <summary>
        /// Each of these resolves through the locator on every access rather than caching, unlike
        /// `Gdk`.
        /// </summary>
        protected virtual GameModel GameModel => Locator.Get<GameModel>();
        protected virtual IJackpotsModel JackpotsModel => Locator.Get<IJackpotsModel>();
        protected virtual GdkAssetModel GdkAssetModel => Locator.Get<GdkAssetModel>();
        protected virtual IApplicationModel ApplicationModel => Locator.Get<IApplicationModel>();
        protected virtual WalletModel WalletModel => Locator.Get<WalletModel>();
        protected virtual UserModel UserModel => Locator.Get<UserModel>();
        protected virtual IGdkComponent Gdk
        {
            get
            {
                if (_gdkComponent == null)
                {
                    _gdkComponent = Locator.GetCoreTechComponent<GdkComponent>();
                }

                return _gdkComponent;
            }
        }
        protected virtual AnalyticsModel AnalyticsModel => Locator.Get<AnalyticsModel>();

        public LoadingStatus CurrentLoadingStatus => _loadingStatus;

        public bool IsWaitingForLobby => _isWaitingForLobby;
        public bool IsAutospinning => Gdk.IsAutospinning;
        public bool IsPlaying => Gdk.IsPlaying;
        public bool IsRestarting => Gdk.IsRestarting;
        public bool IsInputEnabled => Gdk.IsInputEnabled;
        public RecoveryStatus CurrentRecoveryStatus => Gdk.CurrentRecoveryStatus;
        public long CurrentGameWin { get; private set; }
        public bool IsRestartAfterSpinScheduled => _restartGameAfterSpinScheduled;

        /// <summary>
        /// Stores the status before raising the event, so listeners reading `CurrentLoadingStatus`
        /// see the new value.
        /// </summary>
        private void ChangeLoadingStatus(LoadingStatus status)
        {
            _loadingStatus = status;
            if (LoadingStatusChanged != null)
            {
                LoadingStatusChanged(_loadingStatus);
            }
        }

        private void StartWaitingForLobby()
        {
            _isWaitingForLobby = true;
            if (WaitingForLobby != null)
            {
                WaitingForLobby();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ending the lobby wait also tells the runtime to drop its stored recovery data.
        /// </summary>
        public void StopWaitingForLobby()
        {
            _isWaitingForLobby = false;
            OnClearRecovery();
        }

        public void StopAutospins()
        {
            Gdk.IsAutospinning = false;
        }

        /// <summary>
        /// Builds a fresh configuration from the current game so the restart uses up-to-date
        /// settings, then stops autospins so no further spin starts before the restart.
        /// </summary>
        public void RestartGameAfterSpin()
        {
            _restartGameAfterSpinScheduled = true;
            var configuration = CreateConfiguration(CurrentGame);
            Gdk.RestartGameAfterSpin(configuration);
            Gdk.IsAutospinning = false;
        }

        public void DisableInput()
        {
            Log.Debug(this, " Gdk Input Disabled");
            Gdk.IsInputEnabled = false;
        }

        public void EnableInput()
        {
            Log.Debug(this, " Gdk Input Enabled");
            Gdk.IsInputEnabled = true;
        }


        /// <summary>
        /// Starts the available jackpot elements, creates and starts the game
        /// </summary>
        /// <returns>When game started and ready to be played</returns>
        [Obsolete("use IGameModel.SetCurrentGame(game, denomination) & IGdkModel.StartGame() instead")]
        public virtual IPromise StartGame(IGameConfiguration game, ICoinDenomination denomination)
        {
            // Sets the game first, because the parameterless `StartGame` reads it from
            // `GameModel`.
            GameModel.SetCurrentGame(game, denomination);
            return StartGame();
        }

        public void CreateGame()
        {
            // `Reset` runs first to clear payloads and server state left by a previous game.
            // Subscription comes before `Gdk.CreateGame` so that load and recovery events raised
            // during creation are received. Subscribing uses `+=` on every call, so each
            // `CreateGame` is expected to be paired with an `EndGame` that removes the handlers.
            Reset();
            AddCallbacks();
            AddApplicationCallbacks();

            // Starts the stopwatch that `OnLoaded` reads to report load time.
            LogGameStartedLoading();

            var configuration = CreateConfiguration(GameModel.CurrentGame.Value);
            Gdk.CreateGame(configuration);
        }

        #endregion

        #region Setup And Teardown

        /// <summary>
        /// Routes every runtime event to a handler here. The list must stay in step with
        /// `RemoveCallbacks`.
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
            Gdk.Log += OnLog;
        }

        /// <summary>
        /// Keeps the runtime's balance, sound and jackpot levels in sync with the application
        /// models while a game exists.
        /// </summary>
        private void AddApplicationCallbacks()
        {
            WalletModel.ServerBalance.OnChange += OnServerBalanceChanged;
            SubscribeToAudioManager();
            JackpotsModel.JackpotsUpdated += OnJackpotsUpdated;
        }

        protected abstract void SubscribeToAudioManager();

        public virtual void EndGame()
        {
            // Ends the game in the game and jackpot models before destroying the runtime game and
            // unsubscribing.
            GameModel.EndGame();
            JackpotsModel.StopGame();
            DestroyGame();
        }

        private void DestroyGame()
        {
            // The runtime game is destroyed before handlers are removed, so any event it raises
            // while shutting down still reaches this model.
            Gdk.DestroyGame();
            Reset();
            RemoveCallbacks();
            RemoveApplicationCallbacks();
        }

        /// <summary>
        /// Returns per-game state to its initial values: loading status `Started`, no pending
        /// payloads, server state `SettleBetComplete` and zero win. The debug flags and the
        /// restart-after-spin flag are left unchanged.
        /// </summary>
        public override void Reset()
        {
            _canClearRecovery = false;
            _loadingStatus = LoadingStatus.Started;
            _isWaitingForLobby = false;
            _placeBetPayload = null;
            _triggerJackpotPayload = null;
            _jackpotCollectPayload = null;
            _settleBetPayload = null;
            _serverState = ServerState.SettleBetComplete;
            CurrentGameWin = 0;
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
            Gdk.Log -= OnLog;
        }

        private void RemoveApplicationCallbacks()
        {
            WalletModel.ServerBalance.OnChange -= OnServerBalanceChanged;
            UnsubscribeFromAudioManager();
            JackpotsModel.JackpotsUpdated -= OnJackpotsUpdated;
        }

        protected abstract void UnsubscribeFromAudioManager();

        private void OnServerBalanceChanged(long value)
        {
            Gdk.SetBalance(value);
        }

        protected void OnAudioChanged(bool muted)
        {
            Gdk.SetMuted(muted);
        }

        private void OnJackpotsUpdated()
        {
            // Passes null when the current game has no in-game jackpot tiers (see
            // `GetInGameJackpotValues`).
            Gdk.UpdateJackpotLevels(GetInGameJackpotValues);
        }

        #endregion
        #region Setup Properties

        private IGameConfiguration CurrentGame => GameModel.CurrentGame.Value;

        private string GameAlias => CurrentGame.GetAlias();

        /// <summary>
        /// Local path of the current game's unpacked zip asset.
        /// </summary>
        private string GamePath => GdkAssetModel.GetGameZipAsset(CurrentGame).LocalRawUrl;

        /// <summary>
        /// The provider's shared asset root supplies two subfolders: `GAMES` here and `common`
        /// below.
        /// </summary>
        private string ProviderGamesPath => System.IO.Path.Combine(GdkAssetModel.GetCommonZipAsset(GdkAssetModel.GetCommonProviderAsset()).LocalRawUrl, "GAMES");

        private string ProviderCommonPath => System.IO.Path.Combine(GdkAssetModel.GetCommonZipAsset(GdkAssetModel.GetCommonProviderAsset()).LocalRawUrl, "common");

        private uint CurrentBetIndex => GameModel.CurrentBetConfiguration.CurrentBetIndex;

        private uint MinBetLevel => GameModel.CurrentBetConfiguration.MinBetLevel;

        private uint MaxBetLevel => GameModel.CurrentBetConfiguration.MaxBetLevel;

        private long[] AvailableBetLevels => GameModel.CurrentBetConfiguration.AvailableBets;

        private int? BetMultiplier => CurrentGame.BetMultiplier;

        private string GameSession => GameModel.CurrentGameConfiguration.GameSession;

        private long RoundToken => GameModel.CurrentRoundToken;

        /// <summary>
        /// Inverted because the runtime takes a "clear" flag while the game configuration stores
        /// "apply".
        /// </summary>
        private bool ClearRecovery => !GameModel.CurrentGameConfiguration.ApplyRecover;

        private int RecoveryRetries => GameModel.CurrentGameConfiguration.RecoveryRetries;

        private string RecoveryLocation => GdkAssetModel.GameRecoveryDataLocation;

        /// <summary>
        /// Asks the runtime for a canvas fitted to a 1920×1080 reference size. The canvas changes
        /// when the game runs as a landscape smart window.
        /// </summary>
        private Rect Canvas
        {
            get
            {
                var isGameSmartWindow = CurrentGame.DisplayMode == GameDisplayMode.LandscapeSmartWindow;
                return Gdk.GetGameCanvas(1920, 1080, isGameSmartWindow, SupportedPlatform.JalraTo);
            }
        }

        private long ServerBalance => WalletModel.ServerBalance.Value;

        /// <summary>
        /// The current bet as the jackpots model reads it: the total bet and its coin (line) bet.
        /// </summary>
        private Game.Data.IBetConfiguration JackpotsBet => new Game.Data.Impl.BetConfiguration(CurrentGame, UserModel.UserExperience.Value.Level, GameModel.CurrentBetConfiguration.CurrentTotalBet);

        private string GameVariation => CurrentGame.Variation;

        /// <summary>
        /// Returns the current value of each in-game progressive tier for the current total bet, in
        /// the order the jackpot game gives them. It returns null when the game has no jackpot
        /// game, or has no Lightning Link, Gsap or Jackpot type jackpots.
        /// </summary>
        private long[] GetInGameJackpotValues
        {
            get
            {
                IJackpotGameDecorator jackpotGame;
                if (JackpotsModel.TryGetJackpotGame(GameModel.CurrentGame.Value, out jackpotGame) && (jackpotGame.HasLightningLink()
                    || jackpotGame.HasJackpotsOfType(JackpotTemplateType.Gsap)
                    || jackpotGame.HasJackpotsOfType(JackpotTemplateType.Jackpot)))
                {
                    var betAmount = GameModel.CurrentBetConfiguration.CurrentTotalBet;
                    return jackpotGame.GetInGameProgressiveTiers(betAmount).Select(tier => tier.Tier.CurrentValue).ToArray();
                } 

                return null;
            }
        }

        /// <summary>
        /// Null when there are no tier values or the array is empty, so games without in-game
        /// jackpots are configured without jackpot settings.
        /// </summary>
        private GdkJackpotConfiguration JackpotConfiguration
        {
            get
            {
                var jackpotValues = GetInGameJackpotValues;
                if (jackpotValues != null && jackpotValues.Length > 0)
                {
                    return new GdkJackpotConfiguration(jackpotValues, JackpotsModel.JackpotsLoadDisplayInterval);
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the current game through `CurrentGame` and the other properties rather than
        /// through the `game` argument. `BetMultiplier.Value` requires the game to define a bet
        /// multiplier; a null value throws `InvalidOperationException`.
        /// </summary>
        private GdkConfiguration CreateConfiguration(IGameConfiguration game)
        {
            var assetConfiguration = new GdkAssetConfiguration(GamePath, ProviderGamesPath, ProviderCommonPath);
            var sessionConfiguration = new GdkSessionConfiguration(GameVariation, ServerBalance, GameSession, RoundToken, ClearRecovery, RecoveryRetries);
            var betConfiguration = new GdkBetConfiguration(CurrentBetIndex, AvailableBetLevels, MinBetLevel, MaxBetLevel, BetMultiplier.Value);
            var soundConfiguration = new GdkSoundConfiguration(IsSoundMuted);
            var configuration = new GdkConfiguration(GameAlias, RecoveryLocation, Canvas, assetConfiguration, sessionConfiguration, betConfiguration, soundConfiguration, JackpotConfiguration);

            return configuration;
        }

        protected abstract bool IsSoundMuted { get; }

        #endregion

        #region Event Handlers

        #region Loading

        /// <summary>
        /// Loading time is recorded in every case. During recovery the status is not set to
        /// `Complete`, because `OnRecoveryStatusChanged` has already moved it to `RecoveryEntered`.
        /// </summary>
        private void OnLoaded()
        {
            LogGameLoadingComplete();
            if (!Gdk.IsRecovering)
            {
                ChangeLoadingStatus(LoadingStatus.Complete);
                Log.Info(this, "Game Loaded");
            }

            LogWrapperLoadingCompleted();
        }

        private void OnRecoveryStatusChanged(RecoveryStatusPayload payload)
        {
            // Listeners are told about every status before the internal state changes.
            var status = payload.Status;
            if (RecoveryStatusChanged != null)
            {
                RecoveryStatusChanged(status);
            }

            switch (status)
            {
                case RecoveryStatus.RecoveryPoint:
                case RecoveryStatus.Complete:
                    break;
                // Any failed recovery discards the stored recovery data and returns the server
                // sequence to its start, so the next round begins with a new place bet.
                case RecoveryStatus.CorruptedRecoveryBlob:
                case RecoveryStatus.UnknownError:
                case RecoveryStatus.DecryptionFailed:
                case RecoveryStatus.MaxRetriesReached:
                case RecoveryStatus.TimeOut:
                case RecoveryStatus.FatalError:
                    {
                        GdkAssetModel.ClearRecoveryData(CurrentGame);
                        _serverState = ServerState.SettleBetComplete;
                        break;
                    }
                case RecoveryStatus.Entered:
                    {
                        // Recovery resumes a round whose bet was already placed. Starting from
                        // `PlaceBetComplete` sends the next payloads straight to jackpot trigger
                        // or settle.
                        _serverState = ServerState.PlaceBetComplete;
                        ChangeLoadingStatus(LoadingStatus.RecoveryEntered);
                        break;
                    }

                default:
                    Log.Warn(this, $"Recovery returned unknown error status ({status})");
                    break;
            }
        }

        #endregion

        #region Playing

        /// <summary>
        /// The game model is updated first, because `JackpotsBet` and `GetInGameJackpotValues` read
        /// its current total bet.
        /// </summary>
        private void OnCurrentBetChanged(long totalBet)
        {
            GameModel.CurrentBetChanged(totalBet);
            JackpotsModel.CurrentBetChanged(GameModel.CurrentGame.Value, JackpotsBet);
            Gdk.UpdateJackpotLevels(GetInGameJackpotValues);
        }

        private void OnPlayStarted()
        {
            // Application UI stays disabled from play start until `OnPlayEnded` enables it again.
            ApplicationModel.DisableUI();
            if (PlayStarted != null)
            {
                PlayStarted();
            }
        }

        private void OnRoundStarted(RoundStartedPayload payload)
        {
            // The displayed balance drops by the wager at once, before the server confirms the
            // bet.
            WalletModel.DecrementDisplayBalance(payload.Wager);
            _placeBetPayload = payload;
            // Each payload handler stores its payload and then advances the sequence. If a call is
            // already in flight, the payload waits until that call's completion runs the sequence
            // again.
            TryToDoNextServerCall();
        }

        private void OnJackpotTriggered(JackpotTriggeredPayload payload)
        {
            _triggerJackpotPayload = payload;
            TryToDoNextServerCall();
        }

        private void OnJackpotReadyForCollection(JackpotReadyForCollectionPayload payload)
        {
            _jackpotCollectPayload = payload;
            TryToDoNextServerCall();
        }

        private void OnRoundEnded(RoundEndedPayload payload)
        {
            CurrentGameWin = payload.Win;
            _settleBetPayload = payload;
            TryToDoNextServerCall();
        }

        /// <summary>
        /// Advances the per-round server sequence by at most one call. A `Doing…` state matches no
        /// case, so nothing is sent while a call is in flight. After place bet, a pending jackpot
        /// trigger goes before settle. A trigger must be followed by a collect. After a collect, a
        /// further trigger or the settle follows. For example, with place, trigger, collect and
        /// settle payloads all stored, the calls go place bet → trigger → collect → settle, and
        /// each completion calls this method again.
        /// </summary>
        private void TryToDoNextServerCall()
        {
            switch (_serverState)
            {
                case ServerState.PlaceBetComplete:
                    if (_triggerJackpotPayload != null)
                    {
                        TriggerJackpot();
                    }
                    else if (_settleBetPayload != null)
                    {
                        SettleBet();
                    }
                    break;
                case ServerState.TriggerJackpotComplete:
                    if (_jackpotCollectPayload != null)
                    {
                        CollectJackpot();
                    }

                    break;
                case ServerState.CollectJackpotComplete:
                    if (_triggerJackpotPayload != null)
                    {
                        TriggerJackpot();
                    }
                    else if (_settleBetPayload != null)
                    {
                        SettleBet();
                    }

                    break;
                case ServerState.SettleBetComplete:
                    if (_placeBetPayload != null)
                    {
                        PlaceBet();
                    }
                    break;
            }
        }

        private void PlaceBet()
        {
            // Marked as in flight before the call, so payloads arriving meanwhile are only stored.
            _serverState = ServerState.DoingPlaceBet;

            GameModel.PlaceBet(_placeBetPayload)
                .Then(() => {
                    _serverState = ServerState.PlaceBetComplete;
                    _placeBetPayload = null;
                    TryToDoNextServerCall();
                })
                .Fail(error => HandleError(error, true));
        }

        private void TriggerJackpot()
        {
            // On success, every in-game progressive win the jackpots model now holds is sent to
            // the runtime with its id, tier position and value, after refreshing the tier levels.
            // A success that yields no such win is reported as `TriggerJackpotFailed`.
            _serverState = ServerState.DoingTriggerJackpot;
            JackpotsModel.TriggerInGameJackpotWin(_triggerJackpotPayload)
                .Then(Lambda(() => {
                    if (JackpotsModel.HasJackpotWins<IInGameProgressiveJackpotWin>())
                    {
                        foreach (var jackpotWin in JackpotsModel.GetJackpotWins<IInGameProgressiveJackpotWin>())
                        {
                            Gdk.UpdateJackpotLevels(GetInGameJackpotValues);
                            Gdk.JackpotWinAvailable(jackpotWin.Id, jackpotWin.TierPosition, jackpotWin.Value);
                        }

                        _serverState = ServerState.TriggerJackpotComplete;
                        _triggerJackpotPayload = null;
                        TryToDoNextServerCall();
                    }
                    else
                    {
                        DispatchError(GdkError.TriggerJackpotFailed);
                    }
                }))
                .Fail(Lambda<Exception>(error => DispatchError(GdkError.TriggerJackpotFailed)));
        }

        private void CollectJackpot()
        {
            // Collection here runs synchronously, so the in-flight state lasts only until the next
            // line.
            _serverState = ServerState.DoingCollectJackpot;
            JackpotsModel.CollectAndConsumeJackpotWins<IInGameProgressiveJackpotWin>();
            _serverState = ServerState.CollectJackpotComplete;
            _jackpotCollectPayload = null;
            TryToDoNextServerCall();
        }

        private void SettleBet()
        {
            _serverState = ServerState.DoingSettleBet;

            GameModel.SettleBet(_settleBetPayload)
                .Then(() => {
                    // A settled bet counts as one of the two round-presented signals (see
                    // `OnRoundPresented`).
                    OnRoundPresented();
                    Gdk.UpdateJackpotLevels(GetInGameJackpotValues);
                    _serverState = ServerState.SettleBetComplete;
                    _settleBetPayload = null;
                    TryToDoNextServerCall();
                })
                .Fail(error => HandleError(error, false));
        }

        private void HandleError(Exception error, bool isPlaceBet)
        {
            // Maps by message text: any message containing "Insufficient balance" becomes
            // `InvalidBalanceError`. Any other failure maps to `PlaceBetFailed` or
            // `SettleBetFailed`, depending on `isPlaceBet`.
            if (error.Message.Contains("Insufficient balance"))
            {
                DispatchError(GdkError.InvalidBalanceError);
            }
            else
            {
                DispatchError(isPlaceBet ? GdkError.PlaceBetFailed : GdkError.SettleBetFailed);
            }
        }

        /// <summary>
        /// Called both by the runtime's `RoundPresented` event and after a successful settle. The
        /// flag makes the second of these two calls start the lobby wait and rearm the flag. In
        /// either order, the lobby wait starts only once both have happened.
        /// </summary>
        private void OnRoundPresented()
        {
            if (_canClearRecovery)
            {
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
            ApplicationModel.EnableUI();
            if (PlayEnded != null)
            {
                PlayEnded();
            }
        }

        private void OnBalanceInsufficient(BalanceInsufficientPayload payload)
        {
            if (BalanceInsufficient != null)
            {
                BalanceInsufficient();
            }
        }

        private void OnError(GdkError error)
        {
            DispatchError(error);
        }

        #endregion

        #region Restarting

        /// <summary>
        /// Clearing the flag here marks the scheduled restart as started, and the reload stopwatch
        /// starts with it.
        /// </summary>
        private void OnRestartStarted()
        {
            _restartGameAfterSpinScheduled = false;
            LogGameStartedReloading();
            if (RestartStarted != null)
            {
                RestartStarted();
            }
        }

        private void OnRestartEnded()
        {
            LogGameReloadingComplete();
            if (RestartEnded != null)
            {
                RestartEnded();
            }
        }

        private void OnLog(string message)
        {
            Log.Info(this, message);
        }

        #endregion

        #endregion

        #region Debugging

        /// <summary>
        /// The value also controls whether `LogLoadingTime` writes its message.
        /// </summary>
        public BindableProperty<bool> IsDebugEnabled
        {
            get
            {
                return _isDebugEnabled;
            }
        }

        /// <summary>
        /// The flag and the runtime's logging are switched together. The advanced flag below
        /// changes only its bindable value.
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

        public BindableProperty<bool> IsAdvancedDebugEnabled
        {
            get
            {
                return _isAdvancedDebugEnabled;
            }
        }

        public void EnableAdvancedInGameDebugger()
        {
            _isAdvancedDebugEnabled.Value = true;
        }

        public void DisableAdvancedInGameDebugger()
        {
            _isAdvancedDebugEnabled.Value = false;
        }

        #endregion

        #region analytics logging

        private void LogWrapperLoadingCompleted()
        {
            // Reported on every load, including one that ends in recovery.
            AnalyticsModel.LogGameWrapperLoadingCompleted(CurrentGame.GameId);
        }

        private void LogGameStartedLoading()
        {
            _stopwatch = System.Diagnostics.Stopwatch.StartNew();
        }

        private void LogGameLoadingComplete()
        {
            LogLoadingTime(false, false);
        }

        /// <summary>
        /// Only loading and restart error codes count as failed loads. Other errors are dispatched
        /// without timing.
        /// </summary>
        private void LogGameLoadingFailed(int error)
        {
            if(error == GdkError.LoadingError.Code || error == GdkError.RestartGameError.Code)
            {
                LogLoadingTime(false, true);
            }
        }

        private void LogGameStartedReloading()
        {
            _stopwatch = System.Diagnostics.Stopwatch.StartNew();
        }

        private void LogGameReloadingComplete()
        {
            LogLoadingTime(true, false);
        }

        /// <summary>
        /// Converts milliseconds to seconds rounded to two places. For example, 1500 ms gives 1.5,
        /// and the message reads "GDK: Game loaded in 1.5 seconds". "fail" and "reload" are
        /// suffixed with "ed" in the same way. The message is written only when the debugger is
        /// enabled.
        /// </summary>
        private void LogLoadingTime(bool reload, bool failed)
        { 
            _stopwatch.Stop();
            var time = Math.Round(_stopwatch.ElapsedMilliseconds / 1000.0, 2);

            var message = $"GDK: Game {(failed ? "fail" : reload ? "reload" : "load")}ed in {time} seconds";
            if (IsDebugEnabled.Value)
            {
                Log.Debug(this, message);
            }
        }

        #endregion

        #region error handling

        /// <summary>
        /// Errors whose level is `None` are dropped entirely: they are neither timed nor raised to
        /// listeners.
        /// </summary>
        private void DispatchError(GdkError error)
        {
            if (error.Level != ErrorLevel.None)
            {
                LogGameLoadingFailed(error.Code);
                if (Error != null)
                {
                    Error(error);
                }
            }
        }

        #endregion
    }
}
