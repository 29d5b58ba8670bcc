/*
 * Runs the in-game screen as a state-machine state. It switches game input, back key, game flow
 * and notifications on when the state is entered and off when it is left. After each spin it runs
 * a priority chain of checks that may dispatch a trigger: pending game load, lobby-bound CRM,
 * jackpot win, level up, then the CRM popup. If none fires, it re-attaches the manual bonus
 * handlers once the balance animation stops. GDK errors are mapped by code to a GameError and a
 * recovery callback, which either returns to the lobby or reloads the current game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elrorex.Gdk;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Android;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.Mvp.Models.Jackpots;
using JackpotsModel = SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.StateMachine;
using UnityEngine;
using Error = SelneTia.Framework.Mvp.Models.Errors.Error;
using GameError = SelneTia.Framework.Mvp.Models.Errors.GameError;
using GdkErrorLevel = Elrorex.Gdk.ErrorLevel;
using Action = System.Action;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class GamePresenter : PresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        /// <summary>
        /// Set by the first back press that dispatches ToLobby, so later presses in the same state
        /// do nothing. OnEnterState resets it.
        /// </summary>
        private bool _wasTriggerToLobbyDispatched;
        /// <summary>
        /// True while the manual bonus handlers are attached. AddSubscribers and RemoveSubscribers
        /// flip it and log a warning instead of acting twice. OnPlayEnded also reads it to choose
        /// between the full after-spin update and a CRM-only attempt.
        /// </summary>
        private bool _hasSubscribers;
        /// <summary>
        /// True from EnableGame until DisableGame. Network regain and balance animation changes act
        /// only while it holds.
        /// </summary>
        private bool _gameEnabled = true;

        /// <summary>
        /// Both maps are keyed by GdkError code and filled from Awake through AddHandledError. That
        /// method writes both maps, so a code is in both or in neither.
        /// </summary>
        private Dictionary<int, Error> _errorMap = new Dictionary<int, Error>();
        private Dictionary<int, Action> _callbackMap = new Dictionary<int, Action>();

        /// <summary>
        /// None of these models is cached; each access asks the Locator again.
        /// </summary>
        private BonusModel BonusModel => Locator.Get<BonusModel>();
        protected virtual GdkModel GdkModel => Locator.Get<GdkModel>();
        protected virtual UserModel UserModel => Locator.Get<UserModel>();
        protected virtual SelneTia.JalraTo.Mvp.Models.Wallet.ICashmanWalletModel WalletModel => Locator.Get<SelneTia.JalraTo.Mvp.Models.Wallet.ICashmanWalletModel>();
        protected virtual JackpotsModel JackpotsModel => Locator.Get<JackpotsModel>();
        protected virtual GameModel GameModel => Locator.Get<GameModel>();
        protected virtual LevelUpModel LevelUpModel => Locator.Get<LevelUpModel>();
        protected virtual AndroidModel AndroidModel => Locator.Get<AndroidModel>();
        protected virtual NotificationModel NotificationModel => Locator.Get<NotificationModel>();
        protected virtual CrmModel CrmModel => Locator.Get<CrmModel>();

        /// <summary>
        /// CRM stays disabled while a restart after the spin is scheduled. The game is enabled
        /// before the checks run. When the state is entered mid-spin and the game is not waiting
        /// for the lobby, nothing more happens here, and the PlayEnded and WaitingForLobby events
        /// drive the checks instead.
        /// </summary>
        public void OnEnterState()
        {
            _wasTriggerToLobbyDispatched = false;
            CrmModel.IsEnabled = !GdkModel.IsRestartAfterSpinScheduled;
            CrmModel.Crm.OnChange += OnCrmValueChanged;
            OnEnterStateEnableGame();

            // If the game is not playing, both branches run: first the after-spin update with CRM
            // checks, then the UI is enabled.
            if (GdkModel.IsWaitingForLobby || !GdkModel.IsPlaying)
            {
                OnEnterStateAndWaitingForLobbyOrNotPlaying();
            }

            if (!GdkModel.IsPlaying)
            {
                OnEnterStateAndNotPlaying();
            }
        }

        /// <summary>
        /// Bonus subscriptions are dropped here only when no play is running; during a play,
        /// OnPlayStarted is the path that drops them.
        /// </summary>
        public void OnExitState()
        {
            CrmModel.Crm.OnChange -= OnCrmValueChanged;
            CrmModel.IsEnabled = false;
            OnExitStateDisableGame();

            if (!GdkModel.IsPlaying)
            {
                OnExitStateAndNotPlaying();
            }
        }

        /// <summary>
        /// Registers the error map before any GDK error can arrive. It then unloads the listed
        /// bundles and unused assets. The reachability handler lasts for the component's lifetime
        /// and is removed in OnDestroy.
        /// </summary>
        public void Awake()
        {
            RegisterErrors();

            AssetModel.UnloadBundles(new[] { "gametiles", "gametiles_texture",
                "lobby3d", "lobbyassets", "lobbymaterials" }, true);

            AssetModel.UnloadUnusedAssets();

            ErrorModel.hasNetworkReachability.OnChange += OnNetworkReachabilityChange;
        }

        /// <summary>
        /// Ends the GDK game and detaches the back-key handler even if DisableGame did not run
        /// first.
        /// </summary>
        public void OnDestroy()
        {
            GdkModel.EndGame();
            AndroidModel.AndroidBackKeyPressed -= OnBackPressed;
            ErrorModel.hasNetworkReachability.OnChange -= OnNetworkReachabilityChange;
        }

        #region Basic Events

        /// <summary>
        /// GDK and wallet listeners exist only while the component is enabled; OnDisable removes
        /// the same set.
        /// </summary>
        public void OnEnable()
        {
            AddListeners();
        }

        public void OnDisable()
        {
            RemoveListeners();
        }

        #endregion

        #region State Handlers

        protected virtual void OnEnterStateAndWaitingForLobbyOrNotPlaying()
        {
            DoAfterSpinUpdate(true);
        }

        protected virtual void OnEnterStateAndNotPlaying()
        {
            ApplicationModel.EnableUI();
        }

        protected virtual void OnExitStateAndNotPlaying()
        {
            RemoveSubscribers();
        }

        #endregion

        #region Play Status Change Listeners

        /// <summary>
        /// Manual bonus popups cannot fire during a play because their handlers are detached here.
        /// </summary>
        protected virtual void OnPlayStarted()
        {
            RemoveSubscribers();
        }

        /// <summary>
        /// If the handlers are off, the full after-spin update runs with the CRM check. If they are
        /// already on, only an immediate CRM display is tried, and its result is ignored.
        /// </summary>
        protected virtual void OnPlayEnded()
        {
            if (!_hasSubscribers)
            {
                DoAfterSpinUpdate(true);
            }
            else
            {
                ConsiderDisplayQueuedCrmsImmediate();
            }
        }

        /// <summary>
        /// Adds the current game win to the displayed balance before the checks. It passes false,
        /// so the CRM popup check is skipped at this point.
        /// </summary>
        protected virtual void OnWaitingForLobby()
        {
            WalletModel.IncrementDisplayBalance(GdkModel.CurrentGameWin);
            DoAfterSpinUpdate(false);
        }

        /// <summary>
        /// If no check dispatched and the game is still playing, it stops waiting for the lobby and
        /// syncs the displayed balance with the wallet. Subscriptions are resumed only outside
        /// autospin. Example: with a level up pending, DoChecks dispatches LevelUp and returns
        /// true, so the game keeps waiting for the lobby.
        /// </summary>
        protected virtual void DoAfterSpinUpdate(bool checkForCrm)
        {
            if (!DoChecks(checkForCrm))
            {
                if (GdkModel.IsPlaying)
                {
                    GdkModel.StopWaitingForLobby();
                    WalletModel.SynchronizeDisplayBalance();
                }

                if (!GdkModel.IsAutospinning)
                {
                    MaintainSubscriptions();
                }
            }
        }

        #endregion

        /// <summary>
        /// The state argument is not used. MaintainSubscriptions re-reads BalanceIsAnimating, so
        /// only a change to false, while the game is enabled and idle, re-attaches the bonus
        /// handlers.
        /// </summary>
        public void HandleBalanceAnimatingChange(bool state)
        {
            if (_gameEnabled && !GdkModel.IsPlaying && !GdkModel.IsAutospinning)
            {
                MaintainSubscriptions();
            }
        }

        /// <summary>
        /// Repeated calls only log a warning in AddSubscribers, because _hasSubscribers blocks a
        /// second attach.
        /// </summary>
        public void MaintainSubscriptions()
        {
            if (!WalletModel.BalanceIsAnimating.Value)
            {
                AddSubscribers();
            }
        }

        #region Enable/Disable Game

        protected virtual void OnEnterStateEnableGame()
        {
            EnableGame();
        }

        protected virtual void OnExitStateDisableGame()
        {
            DisableGame();
        }

        /// <summary>
        /// EnableGame and DisableGame mirror each other step for step. The back-key handler removed
        /// by CheckCrmStatus comes back the next time EnableGame runs.
        /// </summary>
        protected virtual void EnableGame()
        {
            _gameEnabled = true;
            AndroidModel.AndroidBackKeyPressed += OnBackPressed;
            ApplicationFlowModel.EnableGameFlow();
            GdkModel.EnableInput();
            NotificationModel.Enable();
        }

        protected virtual void DisableGame()
        {
            _gameEnabled = false;
            AndroidModel.AndroidBackKeyPressed -= OnBackPressed;
            ApplicationFlowModel.DisableGameFlow();
            GdkModel.DisableInput();
            NotificationModel.Disable();
        }

        #endregion

        #region Subscriptions

        protected virtual void AddSubscribers()
        {
            if (_hasSubscribers)
            {
                Log.Warn(this, $"AddSubscribers: {nameof(_hasSubscribers)} was true");
                return;
            }

            _hasSubscribers = true;
            SubscribeToManualBonuses();
        }

        protected virtual void RemoveSubscribers()
        {
            if (!_hasSubscribers)
            {
                Log.Warn(this, $"RemoveSubscribers: {nameof(_hasSubscribers)} was false");
                return;
            }

            _hasSubscribers = false;
            UnsubscribeFromManualBonuses();
        }

        #endregion

        #region Dispatched Things Handling Check

        /// <summary>
        /// The checks short-circuit in priority order: the first that returns true has already
        /// dispatched, and the rest are skipped. Example: with both a level up and a CRM pending,
        /// only LevelUp is dispatched. When checkForCrm is false, only the CRM popup check is
        /// skipped.
        /// </summary>
        protected virtual bool DoChecks(bool checkForCrm)
        {
            return CheckPendingGameLoad()
                || CheckForPendingLobbyCrm()
                || CheckJackpotStatus()
                || CheckLevelUpStatus()
                || (checkForCrm && CheckCrmStatus())
                || CheckMultitierJackpotStatus();
        }

        /// <summary>
        /// Returns false while the game is autospinning, restarting, waiting for the lobby or has a
        /// restart scheduled. The higher-priority checks run with checkOnly set, so nothing is
        /// dispatched from them. If any of them is pending, the CRM waits and false is returned;
        /// otherwise the CRM popup check decides the result.
        /// </summary>
        private bool ConsiderDisplayQueuedCrmsImmediate()
        {
            if (GdkModel.IsAutospinning || GdkModel.IsRestarting ||
                GdkModel.IsWaitingForLobby || GdkModel.IsRestartAfterSpinScheduled)
            {
                return false;
            }

            bool result = CheckPendingGameLoad(true)
                || CheckForPendingLobbyCrm(true)
                || CheckJackpotStatus(true)
                || CheckLevelUpStatus(true);

            if (result)
            {
                return false;
            }

            return CheckCrmStatus();
        }

        #endregion

        #region Happenings Listening

        /// <summary>
        /// OnPlayStarted and OnPlayEnded bracket each spin; WaitingForLobby comes from the GDK as a
        /// separate event.
        /// </summary>
        protected virtual void AddListeners()
        {
            WalletModel.BalanceIsAnimating.OnChange += HandleBalanceAnimatingChange;
            GdkModel.WaitingForLobby += OnWaitingForLobby;
            GdkModel.BalanceInsufficient += OnBalanceInsufficient;
            GdkModel.RestartStarted += OnRestartStarted;
            GdkModel.Error += OnError;
            GdkModel.PlayStarted += OnPlayStarted;
            GdkModel.PlayEnded += OnPlayEnded;
        }

        protected virtual void RemoveListeners()
        {
            WalletModel.BalanceIsAnimating.OnChange -= HandleBalanceAnimatingChange;
            GdkModel.WaitingForLobby -= OnWaitingForLobby;
            GdkModel.BalanceInsufficient -= OnBalanceInsufficient;
            GdkModel.RestartStarted -= OnRestartStarted;
            GdkModel.Error -= OnError;
            GdkModel.PlayStarted -= OnPlayStarted;
            GdkModel.PlayEnded -= OnPlayEnded;
        }

        protected virtual void OnBalanceInsufficient()
        {
            EnterGate(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.ToShop);
        }

        #endregion

        #region Jackpots

        /// <summary>
        /// With checkOnly set it only reports a pending single jackpot win. Otherwise it stops
        /// autospins before opening the win popup.
        /// </summary>
        private bool CheckJackpotStatus(bool checkOnly = false)
        {
            if (IsPendingSingleJackpotWins)
            {
                if (!checkOnly)
                {
                    GdkModel.StopAutospins();
                    Dispatch(StateMachineEvents.Triggers.ToJackpotWinPopup);
                }

                return true;
            }

            return false;
        }

        private bool IsPendingSingleJackpotWins => JackpotsModel.HasJackpotWins<IJackpotSingleWin>();

        #endregion

        #region Level Ups

        /// <summary>
        /// When new bets are unlocked, it stops any autospin, raises the max bet and schedules a
        /// game restart after the spin. LevelUp is dispatched whether or not bets were unlocked,
        /// unless checkOnly is set.
        /// </summary>
        private bool CheckLevelUpStatus(bool checkOnly = false)
        {
            if (IsPendingLevelUp)
            {
                if (!checkOnly)
                {
                    if (GameModel.NewBetsUnlocked)
                    {
                        if (GdkModel.IsAutospinning)
                        {
                            GdkModel.StopAutospins();
                        }

                        GameModel.UpdateMaxBet();
                        GdkModel.RestartGameAfterSpin();
                    }

                    Dispatch(StateMachineEvents.Triggers.LevelUp);
                }

                return true;
            }

            return false;
        }

        private bool IsPendingLevelUp => LevelUpModel.IsPending;

        #endregion

        #region Games State

        /// <summary>
        /// A first unlocked game in a category, or any pending game, sends the player back to the
        /// lobby unless checkOnly is set.
        /// </summary>
        private bool CheckPendingGameLoad(bool checkOnly = false)
        {
            if (LevelUpModel.IsFirstUnlockedGameInCategory.Value || LevelUpModel.PendingGame.Value != null)
            {
                if (!checkOnly)
                {
                    ReturnToLobby();
                }

                return true;
            }

            return false;
        }

        #endregion

        #region CRM

        /// <summary>
        /// Ignored while a restart is scheduled or no CRM is pending. It returns to the lobby when
        /// the CRM ends somewhere other than this game, targets a game category, or targets another
        /// game. Example: a target of game 12 with CurrentGameID 7 goes to the lobby; a target of
        /// game 7 returns false and is left to CheckCrmStatus.
        /// </summary>
        private bool CheckForPendingLobbyCrm(bool checkOnly = false)
        {
            if (GdkModel.IsRestartAfterSpinScheduled || !CrmModel.HasPendingCrm)
            {
                return false;
            }

            if ((CrmModel.HasValidEndLocation && !IsCrmEndLocationCurrentGame())
                || (CrmModel.GetCurrentCrmTarget() is ICrmGameCategoryTarget)
                || (CrmModel.GetCurrentCrmTarget() is ICrmGameTarget && !IsCrmTargetCurrentGame()))
            {
                if (!checkOnly)
                {
                    ReturnToLobby();
                }

                return true;
            }

            return false;
        }

        private bool IsCrmTargetCurrentGame()
        {
            return CrmModel.GetCurrentCrmTarget() is ICrmGameTarget && CrmModel.GetCurrentCrmTarget<ICrmGameTarget>().GameId == GameModel.CurrentGameID;
        }

        private bool IsCrmEndLocationCurrentGame()
        {
            return CrmModel.HasValidEndLocation && CrmModel.GetCurrentCrmEndLocation() is ICrmGameEndLocation && CrmModel.GetCurrentCrmEndLocation<ICrmGameEndLocation>().GameId == GameModel.CurrentGameID;
        }

        /// <summary>
        /// Shows a CRM only when the game is idle: not autospinning or playing, shop flow off and
        /// no restart scheduled. It also skips a CRM already marked shown. Detaching the back key
        /// means OnBackPressed cannot dispatch ToLobby while the CRM is handled.
        /// </summary>
        private bool CheckCrmStatus()
        {
            if (GdkModel.IsAutospinning || GdkModel.IsPlaying)
            {
                return false;
            }

            if (ApplicationFlowModel.IsShopFlowEnabled.Value)
            {
                return false;
            }

            if (GdkModel.IsRestartAfterSpinScheduled)
            {
                return false;
            }

            if (CrmModel.HasValidCrm && !CrmModel.Crm.Value.IsShown)
            {
                AndroidModel.AndroidBackKeyPressed -= OnBackPressed;
                HandleCrm(CrmModel.Crm.Value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Setting the CRM to null does nothing; a new item tries an immediate display.
        /// </summary>
        private void OnCrmValueChanged(ICrmItem crmItem)
        {
            if (crmItem != null)
            {
                ConsiderDisplayQueuedCrmsImmediate();
            }
        }

        /// <summary>
        /// Detaches the change handler so CRM changes no longer call back into this presenter;
        /// OnEnterState attaches it again.
        /// </summary>
        protected virtual void HandleCrm(ICrmItem crm)
        {
            CrmModel.Crm.OnChange -= OnCrmValueChanged;
            EnterGate(StateMachineEvents.Triggers.ToCrm, StateMachineEvents.Triggers.ToCrm, crm);
        }

        #endregion

        #region Multi-Tier Jackpots

        private bool CheckMultitierJackpotStatus()
        {
            return false;
        }

        private bool IsPendingMultiTierJackpotWins => JackpotsModel.HasJackpotWins<IJackpotMultiTierWin>();

        #endregion

        #region In-Game events

        private void OnRestartStarted()
        {
            Dispatch(StateMachineEvents.Triggers.GameFastReload);
        }

        #endregion

        #region Bonuses

        /// <summary>
        /// All three manual bonus kinds share one handler; UnsubscribeFromManualBonuses removes the
        /// same three.
        /// </summary>
        protected virtual void SubscribeToManualBonuses()
        {
            BonusModel.ManualOtherBonus.OnChange += HandleManualBonus;
            BonusModel.ManualVipWeeklyBonus.OnChange += HandleManualBonus;
            BonusModel.ManualVipDiscretionaryBonus.OnChange += HandleManualBonus;
        }

        protected virtual void UnsubscribeFromManualBonuses()
        {
            BonusModel.ManualOtherBonus.OnChange -= HandleManualBonus;
            BonusModel.ManualVipWeeklyBonus.OnChange -= HandleManualBonus;
            BonusModel.ManualVipDiscretionaryBonus.OnChange -= HandleManualBonus;
        }

        /// <summary>
        /// Null or not-ready bonuses are ignored; a ready one opens the manual bonus popup with the
        /// bonus as payload.
        /// </summary>
        protected virtual void HandleManualBonus(IManualBonus bonus)
        {
            if (bonus != null && bonus.IsReady)
            {
                Dispatch(StateMachineEvents.Triggers.ToManualBonusPopup, bonus);
            }
        }

        #endregion

        #region Error Handling

        /// <summary>
        /// Errors at Information level are dropped; every other level goes through the error map.
        /// </summary>
        private void OnError(GdkError error)
        {
            if (error.Level != GdkErrorLevel.Information)
            {
                ProcessError(error);
            }
        }

        /// <summary>
        /// The indexer overwrites, so registering a code again replaces both its error and its
        /// callback.
        /// </summary>
        private void AddHandledError(GdkError error, Error handledError, Action callback)
        {
            _errorMap[error.Code] = handledError;
            _callbackMap[error.Code] = callback;
        }

        private bool IsHandledException(GdkError error)
        {
            return _errorMap.ContainsKey(error.Code);
        }

        /// <summary>
        /// Indexing throws for an unknown code; ProcessError calls this only after
        /// IsHandledException has confirmed the code is present.
        /// </summary>
        private Error GetErrorForException(GdkError error)
        {
            return _errorMap[error.Code];
        }

        private Action GetCallbackForException(GdkError error)
        {
            return _callbackMap[error.Code];
        }

        /// <summary>
        /// Mapped codes post their registered error with its callback. Any other code posts
        /// UnhandledGameError with ReturnToLobby.
        /// </summary>
        private void ProcessError(GdkError error)
        {
            if (IsHandledException(error))
            {
                var gameError = GetErrorForException(error);
                var callback = GetCallbackForException(error);
                ThrowError(gameError.WithCallBack(callback));
            }
            else
            {
                ThrowError(GameError.UnhandledGameError.WithCallBack(ReturnToLobby));
            }
        }

        #endregion

        #region Network Reachability

        /// <summary>
        /// Losing the network always disables input. Regaining it re-enables input only while the
        /// game is enabled, so input stays off between DisableGame and the next EnableGame.
        /// </summary>
        private void OnNetworkReachabilityChange(bool state)
        {
            if (state)
            {
                if (_gameEnabled)
                {
                    GdkModel.EnableInput();
                }
            }
            else
            {
                GdkModel.DisableInput();
            }
        }

        #endregion

        #region Game Errors
        /// <summary>
        /// Registers all the Error Game Codes to their respective Game Error Messages and Callbacks in GamePresenter.cs
        /// </summary>
        private void RegisterErrors()
        {
            // Load, generic, render, balance and configuration errors return to the lobby.
            // Restart, jackpot trigger or collect, internal GDK and bet errors try to reload the
            // current game.
            AddHandledError(GdkError.LoadingError, GameError.LoadFailed, ReturnToLobby);
            AddHandledError(GdkError.GenericError, GameError.UnhandledGameError, ReturnToLobby);
            AddHandledError(GdkError.RestartGameError, GameError.RestartGameFailed, AttemptToRestartGame);
            AddHandledError(GdkError.RenderError, GameError.UnhandledGameError, ReturnToLobby);
            AddHandledError(GdkError.InvalidBalanceError, GameError.InvalidBalance, ReturnToLobby);
            AddHandledError(GdkError.InvalidConfiguration, GameError.LoadFailed, ReturnToLobby);
            AddHandledError(GdkError.TriggerJackpotFailed, GameError.TriggerJackpotFailed, AttemptToRestartGame);
            AddHandledError(GdkError.CollectJackpotFailed, GameError.CollectJackpotFailed, AttemptToRestartGame);
            AddHandledError(GdkError.InternalGdkError, GameError.UnhandledGameError, AttemptToRestartGame);
            AddHandledError(GdkError.PlaceBetFailed, GameError.PlaceBetFailed, AttemptToRestartGame);
            AddHandledError(GdkError.SettleBetFailed, GameError.SettleBetFailed, AttemptToRestartGame);
        }

        /// <summary>
        /// A reload needs both a current game and a coin denomination; without either it returns to
        /// the lobby. The portrait or landscape preloader is chosen from the game's display mode.
        /// </summary>
        private void AttemptToRestartGame()
        {
            if (GameModel.HasCurrentGame)
            {
                var currentDenomination = GameModel.CurrentCoinDenomination;

                if (currentDenomination != null)
                {
                    var payload = new CurrentGamePayload(GameModel.CurrentGame.Value, GameModel.CurrentCoinDenomination);

                    if (GameModel.IsCurrentGameInPortraitMode)
                    {
                        Dispatch(StateMachineEvents.Triggers.ToGamePreloaderPortrait, payload);
                    }
                    else
                    {
                        Dispatch(StateMachineEvents.Triggers.ToGamePreloader, payload);
                    }
                }
                else
                {
                    ReturnToLobby();
                }
            }
            else
            {
                ReturnToLobby();
            }
        }

        protected virtual void ReturnToLobby()
        {
            Dispatch(StateMachineEvents.Triggers.BackToLobby);
        }

        #endregion

        #region Back Key Pressed

        /// <summary>
        /// Ignored while shop flow is on or a play is running. Only the first qualifying press in a
        /// state dispatches ToLobby.
        /// </summary>
        private void OnBackPressed()
        {
            if (ApplicationFlowModel.IsShopFlowEnabled.Value)
            {
                return;
            }

            if (!GdkModel.IsPlaying && !_wasTriggerToLobbyDispatched)
            {
                _wasTriggerToLobbyDispatched = true;
                Dispatch(StateMachineEvents.Triggers.ToLobby);
            }
        }

        #endregion

        #region Orientation Rotation

        /// <summary>
        /// Yields the result of ApplicationModel.ChangeOrientation once, passing the callback
        /// through unchanged.
        /// </summary>
        public virtual IEnumerator ChangeOrientation(ScreenOrientation value, Action callback)
        {
            yield return ApplicationModel.ChangeOrientation(value, callback);
        }
        #endregion
    }
}
