/*
 * Simulates a game engine for the host by replaying scripted sequences of steps and raising the
 * matching events, with no game logic behind them. Each sequence is a list of enum values.
 * StartProcessingQueue copies one, and ProcessQueue runs its head by calling, through reflection,
 * the public method named "On" plus that value, then schedules the next step after ExecutionDelay
 * seconds. Steps listed in StopQueueExecutionMethods halt the chain until the host calls
 * ClearRecoveryData or JackpotWinAvailable, which resume it. The configuration loaded by Create or
 * Restart supplies bet levels, balance, round token and jackpot levels, which the round steps read
 * and update as they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Input;
using Elrorex.Gdk.Payload;
using UnityEngine.Assertions;
using System.Reflection;

namespace Elrorex.Gdk
{
    /// <summary>
    /// Public fields are read when a sequence starts: SimulateRecovery at Create, the others at
    /// Spin or at each step. Changes made after construction take effect on the next such call.
    /// </summary>
    public class FakeGdkGame : IGdkGame
    {
        /// <summary>
        /// When set before Create, the recovery sequence runs instead of the plain loading
        /// sequence.
        /// </summary>
        public bool SimulateRecovery;
        /// <summary>
        /// When set, every Spin runs the autospin sequence and the jackpot and feature choices are
        /// skipped.
        /// </summary>
        public bool SimulateAutospins;
        /// <summary>
        /// Spin uses this as a divisor of SpinId, so it must not be zero. With 3 and jackpot
        /// configuration present, every spin whose SpinId is a multiple of 3 becomes a jackpot
        /// spin.
        /// </summary>
        public int JackpotWinProbability = 3;
        /// <summary>
        /// Checked only after the jackpot test fails, so a SpinId divisible by both values gives a
        /// jackpot spin. Zero here would make the modulo throw.
        /// </summary>
        public int FeatureWinProbability = 1000;
        /// <summary>
        /// Seconds between one queued step and the next, passed to GdkScheduler.AfterSeconds.
        /// </summary>
        public float ExecutionDelay = 0.3f;
        /// <summary>
        /// These are templates. The constructor appends the default steps, and each run works on a
        /// copy, so the lists stay intact for the next run.
        /// </summary>
        public List<AvailableMethods> LoadingOrder = new List<AvailableMethods>();
        public List<AvailableMethods> RecoveryOrder = new List<AvailableMethods>();
        public List<AvailableMethods> SpinOrder = new List<AvailableMethods>();
        public List<AvailableMethods> JackpotSpinOrder = new List<AvailableMethods>();
        public List<AvailableMethods> FeatureSpinOrder = new List<AvailableMethods>();
        public List<AvailableMethods> AutoSpinOrder = new List<AvailableMethods>();
        /// <summary>
        /// Steps after which ProcessQueue schedules nothing more; the chain waits for the host to
        /// resume it.
        /// </summary>
        public List<AvailableMethods> StopQueueExecutionMethods = new List<AvailableMethods>();

        /// <summary>
        /// The copy being consumed, head first; it is null until the first sequence starts.
        /// </summary>
        private List<AvailableMethods> _currentOperations;
        /// <summary>
        /// Starts at 1 and rises once per RoundStarted step, so it counts rounds played, including
        /// autospin rounds, rather than Spin calls.
        /// </summary>
        private int _spinId = 1;
        private GdkConfiguration _initialConfiguration;
        /// <summary>
        /// Set by Restart or RestartAfterSpin and cleared once AttemptRestart loads it;
        /// IsPendingRestart reports whether it is present.
        /// </summary>
        private GdkConfiguration _restartConfiguration;
        private uint _currentBetIndex = 0;
        private long _currentBalance = 0L;
        private long _token = 0L;
        private long[] _jackpots;

        /// <summary>
        /// Flags start false and the default step lists are filled once here. Calling a Build
        /// method again would append a second copy of its steps.
        /// </summary>
        public FakeGdkGame()
        {
            IsRunning = false;
            IsRestarting = false;
            IsRecovering = false;
            IsPlaying = false;
            IsAutospinning = false;

            BuildLoadingOrder();
            BuildRecoveryOrder();
            BuildSpinOrder();
            BuildJackpotSpinOrder();
            BuildFeatureSpinOrder();
            BuildAutoSpinOrder();
            BuildStopQueueExecutionMethods();
        }

        public event Action<float> Progress;
        public event Action Loaded;
        public event Action<RecoveryStatusPayload> RecoveryStatusChanged;
        public event Action<long> CurrentBetChanged;
        public event Action PlayStarted;
        public event Action<RoundStartedPayload> RoundStarted;
        public event Action InformBigWin;
        public event Action FeatureStarted;
        public event Action<JackpotTriggeredPayload> JackpotTriggered;
        public event Action<JackpotReadyForCollectionPayload> JackpotReadyForCollection;
        public event Action FeatureEnded;
        public event Action<RoundEndedPayload> RoundEnded;
        public event Action RoundPresented;
        public event Action PlayEnded;
        public event Action<BalanceInsufficientPayload> BalanceInsufficient;
        public event Action Destroyed;
        public event Action<GdkError> Error;
        public event Action RestartStarted;
        public event Action RestartEnded;
        public event Action<string> Log;
        // Not raised: this engine does not register the game rules notification.
        #pragma warning disable 67
        public event Action<bool> GameRulesToggled;
        #pragma warning restore 67

        private void BuildLoadingOrder()
        {
            LoadingOrder.Add(AvailableMethods.Loading);
            LoadingOrder.Add(AvailableMethods.CurrentBetChanged);
            LoadingOrder.Add(AvailableMethods.Loaded);
        }

        /// <summary>
        /// Ends with RoundEnded and RoundPresented but no RoundStarted, so SpinId does not advance
        /// and no bet is taken. IsRecovering, set by RecoveryStarted, stays true until OnPlayEnded
        /// clears it.
        /// </summary>
        private void BuildRecoveryOrder()
        {
            RecoveryOrder.Add(AvailableMethods.Loading);
            RecoveryOrder.Add(AvailableMethods.CurrentBetChanged);
            RecoveryOrder.Add(AvailableMethods.RecoveryStarted);
            RecoveryOrder.Add(AvailableMethods.Loaded);
            RecoveryOrder.Add(AvailableMethods.RecoveryComplete);
            RecoveryOrder.Add(AvailableMethods.RoundEnded);
            RecoveryOrder.Add(AvailableMethods.RoundPresented);
        }

        private void BuildSpinOrder()
        {
            SpinOrder.Add(AvailableMethods.PlayStarted);
            SpinOrder.Add(AvailableMethods.RoundStarted);
            SpinOrder.Add(AvailableMethods.RoundEnded);
            SpinOrder.Add(AvailableMethods.RoundPresented);
        }

        private void BuildJackpotSpinOrder()
        {
            JackpotSpinOrder.Add(AvailableMethods.PlayStarted);
            JackpotSpinOrder.Add(AvailableMethods.RoundStarted);
            JackpotSpinOrder.Add(AvailableMethods.TriggerJackpot);
            JackpotSpinOrder.Add(AvailableMethods.RoundEnded);
            JackpotSpinOrder.Add(AvailableMethods.RoundPresented);
        }

        private void BuildFeatureSpinOrder()
        {
            FeatureSpinOrder.Add(AvailableMethods.PlayStarted);
            FeatureSpinOrder.Add(AvailableMethods.RoundStarted);
            FeatureSpinOrder.Add(AvailableMethods.FeatureStarted);
            FeatureSpinOrder.Add(AvailableMethods.FeatureEnded);
            FeatureSpinOrder.Add(AvailableMethods.RoundEnded);
            FeatureSpinOrder.Add(AvailableMethods.RoundPresented);
        }

        /// <summary>
        /// Seven rounds sit between the start and stop steps, and only the first has PlayStarted,
        /// so IsPlaying stays true for the whole run. Each RoundPresented halts the chain, and
        /// ClearRecoveryData resumes it while IsAutospinning is true.
        /// </summary>
        private void BuildAutoSpinOrder()
        {
            AutoSpinOrder.Add(AvailableMethods.StartAutospinning);

            AutoSpinOrder.Add(AvailableMethods.PlayStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundEnded);
            AutoSpinOrder.Add(AvailableMethods.RoundPresented);

            AutoSpinOrder.Add(AvailableMethods.RoundStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundEnded);
            AutoSpinOrder.Add(AvailableMethods.RoundPresented);

            AutoSpinOrder.Add(AvailableMethods.RoundStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundEnded);
            AutoSpinOrder.Add(AvailableMethods.RoundPresented);

            AutoSpinOrder.Add(AvailableMethods.RoundStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundEnded);
            AutoSpinOrder.Add(AvailableMethods.RoundPresented);

            AutoSpinOrder.Add(AvailableMethods.RoundStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundEnded);
            AutoSpinOrder.Add(AvailableMethods.RoundPresented);

            AutoSpinOrder.Add(AvailableMethods.RoundStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundEnded);
            AutoSpinOrder.Add(AvailableMethods.RoundPresented);

            AutoSpinOrder.Add(AvailableMethods.RoundStarted);
            AutoSpinOrder.Add(AvailableMethods.RoundEnded);
            AutoSpinOrder.Add(AvailableMethods.RoundPresented);

            AutoSpinOrder.Add(AvailableMethods.StopAutospinning);
        }

        /// <summary>
        /// After a jackpot trigger the chain resumes only through JackpotWinAvailable, and after a
        /// presented round only through ClearRecoveryData.
        /// </summary>
        private void BuildStopQueueExecutionMethods()
        {
            StopQueueExecutionMethods.Add(AvailableMethods.TriggerJackpot);
            StopQueueExecutionMethods.Add(AvailableMethods.RoundPresented);
        }

        public bool IsRunning { get; private set; }

        public bool IsRestarting { get; private set; }

        public bool IsRecovering { get; private set; }

        public bool IsAutospinning { get; set; }

        public bool IsPlaying { get; private set; }

        public RecoveryStatus CurrentRecoveryStatus { get; private set; }

        public int BetIndex { get; set; }

        public GdkConfiguration InitialConfiguration
        {
            get { return _initialConfiguration; }
        }

        /// <summary>
        /// True from the moment a restart configuration is stored until AttemptRestart consumes it.
        /// </summary>
        public bool IsPendingRestart
        {
            get { return _restartConfiguration != null; }
        }

        /// <summary>
        /// The configuration is loaded before the first step runs synchronously inside
        /// StartProcessingQueue, because the steps read bet and session values from it. A null
        /// configuration throws inside LoadConfiguration before IsRunning is set.
        /// </summary>
        public void Create(GdkConfiguration configuration)
        {
            LoadConfiguration(configuration);

            IsRunning = true;

            if (SimulateRecovery)
            {
                StartProcessingQueue(RecoveryOrder);
            }
            else
            {
                StartProcessingQueue(LoadingOrder);
            }
        }

        /// <summary>
        /// Resumes after a presented round. During autospins the next queued step runs after a
        /// frame; otherwise OnPlayEnded closes the play after a frame, which also applies any
        /// pending restart.
        /// </summary>
        public void ClearRecoveryData()
        {
            SetEnabled(true);
            if (IsAutospinning)
            {
                ContinueProcessingQueue();
            }
            else
            {
                GdkScheduler.AfterFrame(OnPlayEnded);
            }
        }

        public void RecoverySaved()
        {
        }

        public void Render()
        {
        }

        public void Pause(bool isPaused)
        {
        }

        /// <summary>
        /// Ignored while a play is active. Example with JackpotWinProbability 3 and jackpot
        /// configuration: SpinId is 1 on the first Spin, which is a plain spin, and RoundStarted
        /// makes it 2. The second Spin is also plain, and the third sees 3 and runs the jackpot
        /// sequence. For plain spins the PlayStarted step, which sets IsPlaying, runs synchronously
        /// inside this call.
        /// </summary>
        public void Spin()
        {
            if (!IsPlaying)
            {
                if (SimulateAutospins)
                {
                    StartProcessingQueue(AutoSpinOrder);
                    return;
                }

                if (SpinId % JackpotWinProbability == 0 && HasJackpot)
                {
                    StartProcessingQueue(JackpotSpinOrder);
                    return;
                }

                if (SpinId % FeatureWinProbability == 0)
                {
                    StartProcessingQueue(FeatureSpinOrder);
                    return;
                }

                StartProcessingQueue(SpinOrder);
            }
        }

        /// <summary>
        /// RestartStarted fires at once, but loading waits for the next frame through
        /// AttemptRestart.
        /// </summary>
        public void Restart(GdkConfiguration configuration)
        {
            if (RestartStarted != null)
            {
                RestartStarted();
            }

            _restartConfiguration = configuration;
            GdkScheduler.NextFrame(AttemptRestart);
        }

        /// <summary>
        /// Fails with GameNotStarted unless Create has run and Destroy has not cleared IsRunning
        /// since; the stored configuration then stays pending. Otherwise the new configuration
        /// replaces the current one and the loading sequence runs with IsRestarting set, so
        /// OnLoaded raises RestartEnded instead of Loaded.
        /// </summary>
        private void AttemptRestart()
        {
            if (!IsRunning)
            {
                OnError(GdkError.GameNotStarted);
                return;
            }

            LoadConfiguration(_restartConfiguration);
            _restartConfiguration = null;
            IsRestarting = true;
            StartProcessingQueue(LoadingOrder);
        }

        /// <summary>
        /// While a play is running the configuration only waits; OnPlayEnded picks it up and calls
        /// Restart once the play closes.
        /// </summary>
        public void RestartAfterSpin(GdkConfiguration configuration)
        {
            _restartConfiguration = configuration;

            if (!IsPlaying)
            {
                OnPendingRestart();
            }
        }

        /// <summary>
        /// Resets the five state flags and raises Destroyed; the step list and configuration are
        /// left as they are.
        /// </summary>
        public void Destroy()
        {
            LogInfo("Destroying");

            IsRunning = false;
            IsRestarting = false;
            IsRecovering = false;
            IsPlaying = false;
            IsAutospinning = false;

            if (Destroyed != null)
            {
                Destroyed();
            }
        }

        public void TouchStart(GdkTouch touch)
        {
        }

        public void TouchMove(GdkTouch touch)
        {
        }

        public void TouchEnd(GdkTouch touch)
        {
        }

        /// <summary>
        /// Goes through the CurrentBalance setter, so a negative value raises InvalidBalanceError
        /// but is still stored.
        /// </summary>
        public void SetBalance(long newBalance)
        {
            CurrentBalance = newBalance;
        }

        public void SetMuted(bool isMuted)
        {
        }

        public void SetVolume(float volume)
        {
        }

        /// <summary>
        /// Only logs. OnRoundPresented calls it with false and ClearRecoveryData with true.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            LogInfo("SetEnabled: " + isEnabled);
        }

        public void Trigger(int feature)
        {
        }

        /// <summary>
        /// Only winId reaches the payload; the token and session come from current state.
        /// Forwarding to OnCollectJackpot also resumes the queue halted after TriggerJackpot.
        /// </summary>
        public void JackpotWinAvailable(int winId, int level, long winAmount)
        {
            JackpotReadyForCollectionPayload payload = new JackpotReadyForCollectionPayload(winId, RoundToken, SessionId, string.Empty);
            OnCollectJackpot(payload);
        }

        public void UpdateJackpotLevels(long[] levels)
        {
            Jackpots = levels;
        }

        /// <summary>
        /// The setter clamps to MaxBetLevel, so at the top the index stays put but
        /// CurrentBetChanged still fires with the same total bet.
        /// </summary>
        public void IncrementBet()
        {
            CurrentBetIndex++;
            OnCurrentBetChanged();
        }

        /// <summary>
        /// The zero check keeps the unsigned index from wrapping, and the setter still clamps to
        /// MinBetLevel. For example, with MinBetLevel 2 and index 2 the index stays 2 and the event
        /// still fires.
        /// </summary>
        public void DecrementBet()
        {
            if (CurrentBetIndex > 0)
            {
                CurrentBetIndex--;
                OnCurrentBetChanged();
            }
        }

        public void MaxBet()
        {
            CurrentBetIndex = MaxBetLevel;
            OnCurrentBetChanged();
        }

        public void SetOptionalAssetsAvailable(bool isAvailable)
        {
        }

        public void GameCoordinateTouchStart(GdkTouch touch)
        {
        }

        public void GameCoordinateTouchMove(GdkTouch touch)
        {
        }

        public void GameCoordinateTouchEnd(GdkTouch touch)
        {
        }

        public string GetDeviceType()
        {
            return string.Empty;
        }

        public string GetDeviceVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// _initialConfiguration must be assigned first, because the CurrentBetIndex setter and
        /// HasJackpot read it. Without jackpot configuration the previous jackpot levels are left
        /// in place.
        /// </summary>
        private void LoadConfiguration(GdkConfiguration configuration)
        {
            _initialConfiguration = configuration;

            CurrentBetIndex = _initialConfiguration.BetConfiguration.BetLevelIndex;

            CurrentBalance = _initialConfiguration.SessionConfiguration.Balance;

            // Round Token starts at one, and the current RoundToken records the next RoundToken.
            RoundToken = _initialConfiguration.SessionConfiguration.RoundToken + 1;

            if (HasJackpot)
            {
                Jackpots = _initialConfiguration.JackpotConfiguration.JackpotLevels;
            }
        }

        /// <summary>
        /// Every write is clamped to MinBetLevel..MaxBetLevel, including the value from
        /// configuration; with limits 1..4, a stored 7 becomes 4.
        /// </summary>
        private uint CurrentBetIndex
        {
            get
            {
                return _currentBetIndex;
            }
            set
            {
                value = Math.Max(value, MinBetLevel);
                value = Math.Min(value, MaxBetLevel);
                _currentBetIndex = value;
            }
        }

        private int BetMultiplier
        {
            get
            {
                return _initialConfiguration.BetConfiguration.BetMultiplier;
            }
        }

        /// <summary>
        /// Indexes AvailableBetLevels directly, so MaxBetLevel must be below the array length or
        /// the read throws.
        /// </summary>
        private long CurrentBet
        {
            get
            {
                return AvailableBetLevels[_currentBetIndex];
            }
        }

        /// <summary>
        /// With levels {10, 20, 50}, index 1 and multiplier 25, this gives 500. Rounds deduct this
        /// amount and CurrentBetChanged reports it.
        /// </summary>
        private long CurrentTotalBet
        {
            get
            {
                return CurrentBet * BetMultiplier;
            }
        }

        private long[] AvailableBetLevels
        {
            get
            {
                return _initialConfiguration.BetConfiguration.AvailableBetLevels;
            }
        }

        private uint MinBetLevel
        {
            get
            {
                return _initialConfiguration.BetConfiguration.MinBetLevel;
            }
        }

        private uint MaxBetLevel
        {
            get
            {
                return _initialConfiguration.BetConfiguration.MaxBetLevel;
            }
        }

        /// <summary>
        /// A negative value raises InvalidBalanceError through the Error event yet is still stored,
        /// so a round can take the balance below zero.
        /// </summary>
        private long CurrentBalance
        {
            get
            {
                return _currentBalance;
            }
            set
            {
                if (value < 0L)
                {
                    OnError(GdkError.InvalidBalanceError);
                }
                _currentBalance = value;
            }
        }

        private long RoundToken
        {
            get
            {
                return _token;
            }
            set
            {
                _token = value;
            }
        }

        /// <summary>
        /// Called from OnRoundPresented. With a configured token of 41, rounds report 42 until
        /// presented, then 43.
        /// </summary>
        private void IncrementRoundToken()
        {
            RoundToken++;
        }

        private string SessionId
        {
            get
            {
                return _initialConfiguration.SessionConfiguration.SessionId;
            }
        }

        /// <summary>
        /// Also decides whether Spin may choose the jackpot sequence.
        /// </summary>
        private bool HasJackpot
        {
            get
            {
                return _initialConfiguration.JackpotConfiguration != null;
            }
        }

        private long[] Jackpots
        {
            get
            {
                return _jackpots;
            }
            set
            {
                _jackpots = value;
            }
        }

        private int SpinId
        {
            get
            {
                return _spinId;
            }
        }

        private void IncrementSpinId()
        {
            _spinId++;
        }

        private void LogInfo(string message)
        {
            if (Log != null)
            {
                Log("Fake Game: " + message);
            }
        }

        /// <summary>
        /// The copy lets ProcessQueue consume steps without altering the template, and it replaces
        /// any sequence still in progress. The first step runs synchronously in the caller's frame.
        /// </summary>
        private void StartProcessingQueue(List<AvailableMethods> queue)
        {
            _currentOperations = new List<AvailableMethods>(queue);
            ProcessQueue();
        }

        /// <summary>
        /// Runs the next step after a frame rather than at once; with an empty list it does
        /// nothing.
        /// </summary>
        private void ContinueProcessingQueue()
        {
            GdkScheduler.AfterFrame(ProcessQueue);
        }

        /// <summary>
        /// The head is removed before it is invoked, so the step sees the list without itself;
        /// OnStopAutospinning, the last autospin step, relies on this to find the list empty. After
        /// a stop step nothing is scheduled, and the chain ends quietly once the list is empty.
        /// </summary>
        private void ProcessQueue()
        {
            if (_currentOperations.Count > 0)
            {
                AvailableMethods operation = _currentOperations[0];
                string method = "On" + operation.ToString();
                _currentOperations.RemoveAt(0);
                InvokeMethod(method);
                if (ShouldContinueExecution(operation))
                {
                    GdkScheduler.AfterSeconds(ExecutionDelay, ProcessQueue);
                }
            }
        }

        private bool ShouldContinueExecution(AvailableMethods action)
        {
            foreach (AvailableMethods method in StopQueueExecutionMethods)
            {
                if (action == method)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Type.GetMethod(string) finds only public members, so every enum value used in a sequence
        /// needs one public "On" method with no overloads. A missing method gives null and Invoke
        /// throws, and an overloaded name such as OnError or OnCollectJackpot makes GetMethod throw
        /// AmbiguousMatchException.
        /// </summary>
        private void InvokeMethod(string name)
        {
            MethodInfo method = GetType().GetMethod(name);
            method.Invoke(this, null);
        }

        /// <summary>
        /// Reports only zero progress; the Loaded step later marks completion.
        /// </summary>
        public void OnLoading()
        {
            if (Progress != null)
            {
                Progress(0f);
            }
        }

        /// <summary>
        /// IsRestarting, set by AttemptRestart, routes the same loading sequence to RestartEnded
        /// instead of Loaded.
        /// </summary>
        public void OnLoaded()
        {
            if (IsRestarting)
            {
                OnRestartComplete();
            }
            else
            {
                OnLoadComplete();
            }
        }

        private void OnRestartComplete()
        {
            IsRestarting = false;

            if (RestartEnded != null)
            {
                RestartEnded();
            }
        }

        private void OnLoadComplete()
        {
            if (Loaded != null)
            {
                Loaded();
            }
        }

        /// <summary>
        /// Sets IsRecovering, which stays true until OnPlayEnded clears it after the host finishes
        /// the recovered round.
        /// </summary>
        public void OnRecoveryStarted()
        {
            IsRecovering = true;
            CurrentRecoveryStatus = RecoveryStatus.Entered;
            RecoveryStatusPayload payload = new RecoveryStatusPayload(RecoveryStatus.Entered, string.Empty, 0);
            if (RecoveryStatusChanged != null)
            {
                RecoveryStatusChanged(payload);
            }
        }

        public void OnRecoveryComplete()
        {
            CurrentRecoveryStatus = RecoveryStatus.Complete;
            RecoveryStatusPayload payload = new RecoveryStatusPayload(RecoveryStatus.Complete, string.Empty, 0);
            if (RecoveryStatusChanged != null)
            {
                RecoveryStatusChanged(payload);
            }
        }

        /// <summary>
        /// Unlike completion, this clears IsRecovering at once.
        /// </summary>
        public void OnRecoveryFailed()
        {
            IsRecovering = false;
            CurrentRecoveryStatus = RecoveryStatus.MaxRetriesReached;
            RecoveryStatusPayload payload = new RecoveryStatusPayload(RecoveryStatus.MaxRetriesReached, string.Empty, 0);
            if (RecoveryStatusChanged != null)
            {
                RecoveryStatusChanged(payload);
            }
        }

        /// <summary>
        /// IsPlaying set here turns further Spin calls into no-ops until OnPlayEnded.
        /// </summary>
        public void OnPlayStarted()
        {
            LogInfo("Spin Started");
            IsPlaying = true;
            if (PlayStarted != null)
            {
                PlayStarted();
            }
        }

        /// <summary>
        /// Advances SpinId and deducts the total bet before the payload is built. The token is the
        /// one prepared by LoadConfiguration or by the last RoundPresented.
        /// </summary>
        public void OnRoundStarted()
        {
            IncrementSpinId();
            CurrentBalance -= CurrentTotalBet;
            string key = CalculateKey(SessionId, RoundToken, CurrentTotalBet);
            RoundStartedPayload payload = new RoundStartedPayload(CurrentTotalBet, RoundToken, SessionId, key);
            if (RoundStarted != null)
            {
                RoundStarted(payload);
            }
        }

        public void OnFeatureStarted()
        {
            if (FeatureStarted != null)
            {
                FeatureStarted();
            }
        }

        public void OnFeatureEnded()
        {
            if (FeatureEnded != null)
            {
                FeatureEnded();
            }
        }

        /// <summary>
        /// Always reports level 0, and the queue halts after this step until JackpotWinAvailable
        /// arrives.
        /// </summary>
        public void OnTriggerJackpot()
        {
            int level = 0;
            JackpotTriggeredPayload payload = new JackpotTriggeredPayload(level, CurrentTotalBet, RoundToken, SessionId, string.Empty);
            if (JackpotTriggered != null)
            {
                JackpotTriggered(payload);
            }
        }

        /// <summary>
        /// Builds a payload with win id 0 for callers that have none.
        /// </summary>
        public void OnCollectJackpot()
        {
            JackpotReadyForCollectionPayload payload = new JackpotReadyForCollectionPayload(0, RoundToken, SessionId, string.Empty);
            OnCollectJackpot(payload);
        }

        /// <summary>
        /// Raises the event before resuming, so handlers run ahead of the next queued step, which
        /// follows after a frame.
        /// </summary>
        public void OnCollectJackpot(JackpotReadyForCollectionPayload payload)
        {
            if (JackpotReadyForCollection != null)
            {
                JackpotReadyForCollection(payload);
            }
            ContinueProcessingQueue();
        }

        /// <summary>
        /// The win is fixed at zero, so the balance is unchanged and the payload reports the total
        /// bet taken at RoundStarted, unless the bet changed in between.
        /// </summary>
        public void OnRoundEnded()
        {
            long winAmount = 0L;
            CurrentBalance += winAmount;
            string key = CalculateKey(SessionId, RoundToken, CurrentTotalBet, winAmount);
            RoundEndedPayload payload = new RoundEndedPayload(CurrentTotalBet, winAmount, RoundToken, SessionId, key);
            if (RoundEnded != null)
            {
                RoundEnded(payload);
            }
        }

        /// <summary>
        /// Advancing the token here means RoundStarted and RoundEnded of one round share a token
        /// and the next round gets a new one. The queue halts after this step.
        /// </summary>
        public void OnRoundPresented()
        {
            SetEnabled(false);
            IncrementRoundToken();
            if (RoundPresented != null)
            {
                RoundPresented();
            }
        }

        /// <summary>
        /// Clears IsPlaying and IsRecovering, then either applies a pending restart or resumes the
        /// queue. After a plain spin the queue is already empty, so resuming does nothing.
        /// </summary>
        public void OnPlayEnded()
        {
            LogInfo("Spin Ended");

            IsPlaying = false;
            IsRecovering = false;
            if (PlayEnded != null)
            {
                PlayEnded();
            }

            if (IsPendingRestart)
            {
                OnPendingRestart();
            }
            else
            {
                ContinueProcessingQueue();
            }
        }

        /// <summary>
        /// A null configuration from RestartAfterSpin leaves IsPendingRestart false, so nothing
        /// happens.
        /// </summary>
        private void OnPendingRestart()
        {
            if (IsPendingRestart)
            {
                Restart(_restartConfiguration);
            }
        }

        /// <summary>
        /// Reports the total bet, level times multiplier, not the index.
        /// </summary>
        public void OnCurrentBetChanged()
        {
            if (CurrentBetChanged != null)
            {
                CurrentBetChanged(CurrentTotalBet);
            }
        }

        public void OnError()
        {
            OnError(GdkError.GenericError);
        }

        public void OnError(GdkError error)
        {
            if (Error != null)
            {
                Error(error);
            }
        }

        public void OnStartAutospinning()
        {
            IsAutospinning = true;
        }

        /// <summary>
        /// When run as the last autospin step the list is already empty, so this closes the play
        /// itself. If steps remain, closing is left to them.
        /// </summary>
        public void OnStopAutospinning()
        {
            IsAutospinning = false;
            if (_currentOperations != null && _currentOperations.Count == 0)
            {
                OnPlayEnded();
            }
        }

        /// <summary>
        /// Ignores all arguments and returns string.Empty, which round payloads carry as their key.
        /// </summary>
        private string CalculateKey(string sessionId, long token, long wager)
        {
            return string.Empty;
        }

        private string CalculateKey(string sessionId, long token, long wager, long win)
        {
            return string.Empty;
        }
    }
}
