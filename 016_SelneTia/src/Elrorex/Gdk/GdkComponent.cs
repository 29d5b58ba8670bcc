using System;
using Elrorex.Gdk.Canvas;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Input;
using Elrorex.Gdk.Payload;
using UnityEngine;

namespace Elrorex.Gdk
{
    /// <summary>
    /// Provides a MonoBehaviour wrapper around the GDK functionality.
    /// </summary>
    public class GdkComponent : MonoBehaviour, IGdkComponent
    {
        #region Events

        /// <summary>
        /// Fired during loading to report the progress.
        /// </summary>
        public event Action<float> Progress;

        /// <summary>
        /// Fired when the game has finished loading and is ready to start.
        /// </summary>
        public event Action Loaded;

        /// <summary>
        /// Fired at the start of the game to let the game know if the game is recovering from a crash
        /// and if the previous play needs to be restored.
        /// </summary>
        public event Action<RecoveryStatusPayload> RecoveryStatusChanged;

        /// <summary>
        /// Fired when the game's bet changes.
        /// </summary>
        public event Action<long> CurrentBetChanged;

        /// <summary>
        /// Fired at the start of a play (the duration of accures between the spin button press
        /// and the completion of the last feature).
        /// </summary>
        public event Action PlayStarted;

        /// <summary>
        /// Fired at the start of a round (the base game round or a feature round).
        /// </summary>
        public event Action<RoundStartedPayload> RoundStarted;

        /// <summary>
        /// Fired to inform the game when a big win should be shown.
        /// </summary>
        public event Action InformBigWin;

        /// <summary>
        /// Fired at the start of a feature round.
        /// </summary>
        public event Action FeatureStarted;

        /// <summary>
        /// Fired when a jackpot has been triggered during play.
        /// </summary>
        public event Action<JackpotTriggeredPayload> JackpotTriggered;

        /// <summary>
        /// Fired when a jackpot is ready for the game to assign it to a player.
        /// </summary>
        public event Action<JackpotReadyForCollectionPayload> JackpotReadyForCollection;

        /// <summary>
        /// Fired at the end of a feature round.
        /// </summary>
        public event Action FeatureEnded;

        /// <summary>
        /// Fired at the end of the round, at which point the game should present the round's
        /// display elements.
        /// </summary>
        public event Action<RoundEndedPayload> RoundEnded;

        /// <summary>
        /// Fired when the round has been presented.
        /// </summary>
        public event Action RoundPresented;

        /// <summary>
        /// Fired when the play has ended, and at the next spin button press the game will
        /// start a new play.
        /// </summary>
        public event Action PlayEnded;

        /// <summary>
        /// Fired when the balance has dropped below the cost of the current play so the game can
        /// prompt any additional action required.
        /// </summary>
        public event Action<BalanceInsufficientPayload> BalanceInsufficient;

        /// <summary>
        /// Fired when any error occurs, and the game can decide how to handle that error.
        /// </summary>
        public event Action<GdkError> Error;

        /// <summary>
        /// Fired when the game starts the restart flow
        /// </summary>
        public event Action RestartStarted;

        /// <summary>
        /// Fired when the game completed the restart flow
        /// </summary>
        public event Action RestartEnded;

        /// <summary>
        /// Fired when the game is destroyed, the game should remove any event listeners prior to
        /// this in the lifecycle.
        /// </summary>
        public event Action Destroyed;

        /// <summary>
        /// Fired when the game wants to send a log to GDK.
        /// </summary>
        public event Action<string> Log;

        #endregion Events

        /// <summary>
        /// The game instance is static, so every GdkComponent in the process shares one game and
        /// its state.
        /// </summary>
        protected static IGdkGame Game = new GdkGame();

        public static GdkComponent Instance { get; private set; }

        public static bool IsRunningStatic => Game.IsRunning;

        private bool _loggingEnabled;
        /// <summary>
        /// Input state is static as well, so enabling input on one component enables it for every
        /// component.
        /// </summary>
        private static bool _isInputEnabled = false;

        #region Lifecycle

        /// <summary>
        /// Game callbacks are subscribed here and removed in OnDestroy, so they live exactly as
        /// long as this component.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            RegisterEventCallbacks();
        }
        
        /// <summary>
        /// Without unsubscribing, the static Game would keep calling into a destroyed component and
        /// keep it from being collected.
        /// </summary>
        private void OnDestroy()
        {
            UnregisterEventCallbacks();
        }

        /// <summary>
        /// Messages reach the Log event only when logging is enabled and something is listening;
        /// otherwise they are dropped.
        /// </summary>
        private void LogCallback(string message)
        {
            if (_loggingEnabled && Log != null)
            {
                Log("GDK: " + message);
            }
        }

        /// <summary>
        /// This is the same as LogCallback but is used for calls going into the game, so the two
        /// directions can be told apart.
        /// </summary>
        private void LogMethods(string message)
        {
            if (_loggingEnabled && Log != null)
            {
                Log("GDK: " + message);
            }
        }

        private void RegisterEventCallbacks()
        {
            Game.BalanceInsufficient += OnBalanceInsufficient;
            Game.Error += OnError;
            Game.Progress += OnProgress;
            Game.Loaded += OnLoaded;
            Game.Destroyed += OnGameDestroyed;
            Game.RecoveryStatusChanged += OnRecoveryStatus;
            Game.CurrentBetChanged += OnCurrentBetChanged;
            Game.PlayStarted += OnPlayStarted;
            Game.RoundStarted += OnRoundStarted;
            Game.FeatureStarted += OnFeatureStarted;
            Game.JackpotTriggered += OnJackpotTriggered;
            Game.JackpotReadyForCollection += OnJackpotReadyForCollection;
            Game.RoundEnded += OnRoundEnded;
            Game.InformBigWin += OnBigWin;
            Game.FeatureEnded += OnFeatureEnded;
            Game.RoundPresented += OnRoundPresented;
            Game.PlayEnded += OnPlayEnded;
            Game.RestartStarted += OnRestartStarted;
            Game.RestartEnded += OnRestartEnded;
            Game.Log += OnLog;
        }

        /// <summary>
        /// This list must mirror RegisterEventCallbacks; a handler added there but not removed here
        /// stays attached to the static Game.
        /// </summary>
        private void UnregisterEventCallbacks()
        {
            Game.BalanceInsufficient -= OnBalanceInsufficient;
            Game.Error -= OnError;
            Game.Progress -= OnProgress;
            Game.Loaded -= OnLoaded;
            Game.Destroyed -= OnGameDestroyed;
            Game.RecoveryStatusChanged -= OnRecoveryStatus;
            Game.CurrentBetChanged -= OnCurrentBetChanged;
            Game.PlayStarted -= OnPlayStarted;
            Game.RoundStarted -= OnRoundStarted;
            Game.FeatureStarted -= OnFeatureStarted;
            Game.JackpotTriggered -= OnJackpotTriggered;
            Game.JackpotReadyForCollection -= OnJackpotReadyForCollection;
            Game.RoundEnded -= OnRoundEnded;
            Game.InformBigWin -= OnBigWin;
            Game.FeatureEnded -= OnFeatureEnded;
            Game.RoundPresented -= OnRoundPresented;
            Game.PlayEnded -= OnPlayEnded;
            Game.RestartStarted -= OnRestartStarted;
            Game.RestartEnded -= OnRestartEnded;
            Game.Log -= OnLog;
        }

        #endregion Lifecycle

        #region Exported Variables
        /// <summary>
        /// Gets a value indicating whether the game has finished loading and is running.
        /// </summary>
        public bool IsRunning => Game.IsRunning;

        /// <summary>
        /// Gets a value indicating whether the game is currently restarting.
        /// </summary>
        public bool IsRestarting => Game.IsRestarting;

        /// <summary>
        /// Gets a value indicating whether the game is currently recovering.
        /// </summary>
        public bool IsRecovering => Game.IsRecovering;

        /// <summary>
        /// Gets a value indicating whether the game is currently playing (between the spin button
        /// and the presentation of the round).
        /// </summary>
        public bool IsPlaying => Game.IsPlaying;

        /// <summary>
        /// Gets or sets a value indicating whether the game is currently autospinning.
        /// </summary>
        public bool IsAutospinning
        {
            get => Game.IsAutospinning;
            set => Game.IsAutospinning = value;
        }

        /// <summary>
        /// This passes straight through to the game, with no range check made here.
        /// </summary>
        public int BetIndex
        {
            get => Game.BetIndex;
            set => Game.BetIndex = value;
        }

        public RecoveryStatus CurrentRecoveryStatus => Game.CurrentRecoveryStatus;

        /// <summary>
        /// Gets a value indicating the configuration used to start the game
        /// </summary>
        public GdkConfiguration InitialConfiguration => Game.InitialConfiguration;

        /// <summary>
        /// Gets a value indicating whether a restart is held until the current spin ends.
        /// </summary>
        public bool IsPendingRestart => Game.IsPendingRestart;

        /// <summary>
        /// Gets or sets a value to enable and disable input
        /// </summary>
        public bool IsInputEnabled
        {
            // Setting the value it already has raises IllegalInputEnabled or IllegalInputDisabled
            // through Error and leaves the state unchanged.
            get
            {
                return _isInputEnabled;
            }
            set
            {
                // For example, setting true twice in a row raises IllegalInputEnabled on the
                // second set.
                if (value != _isInputEnabled)
                {
                    _isInputEnabled = value;
                }
                else
                {
                    OnError(value ? GdkError.IllegalInputEnabled : GdkError.IllegalInputDisabled);
                }
            }
        }

        #endregion Exported Variables

        #region IGdkComponent

        /// <summary>
        /// Passes a touch to the GDK for processing.  For example, the game can pass touches back to the game
        /// that will advance the attract screens in lobby play, or that will index through a description
        /// of a symbol in the pay table.
        /// </summary>
        /// <param name="touch"></param>
        public void ProcessTouch(GdkTouch touch)
        {
            // Touches are dropped silently while the game is not running or input is disabled.
            if (IsRunning && IsInputEnabled)
            {
                // Any other phase, such as Stationary or Canceled, is ignored.
                switch (touch.Phase)
                {
                    case TouchPhase.Began:
                        Game.TouchStart(touch);
                        break;
                    case TouchPhase.Moved:
                        Game.TouchMove(touch);
                        break;
                    case TouchPhase.Ended:
                        Game.TouchEnd(touch);
                        break;
                }
            }
        }

        /// <summary>
        /// Invoke the render function in the game.
        /// </summary>
        public void Render()
        {
            Game.Render();
        }

        /// <summary>
        /// Creates the game with the provided configuration.
        /// </summary>
        /// <param name="configuration"></param>
        public void CreateGame(GdkConfiguration configuration)
        {
            // Logging dereferences configuration, so a null configuration throws here before
            // validation runs.
            LogMethods("CreateGame: ");
            LogMethods(configuration.ToString());
            // An invalid configuration never reaches the game; it is reported as
            // InvalidConfiguration through Error instead.
            if (configuration.Validate())
            {
                Game.Create(configuration);
            }
            else
            {
                OnError(GdkError.InvalidConfiguration);
            }
        }

        /// <summary>
        /// Clears the recovery data of the game.
        /// </summary>
        public void ClearRecoveryData()
        {
            LogMethods("ClearRecoveryData");
            Game.ClearRecoveryData();
        }

        /// <summary>
        /// Used to pause and resume the game in response to context switching events.
        /// </summary>
        /// <param name="isPaused"></param>
        public void Pause(bool isPaused)
        {
            LogMethods("Pause " + isPaused);
            Game.Pause(isPaused);
        }

        /// <summary>
        /// Restarts the game.  
        /// </summary>
        public void RestartGame(GdkConfiguration configuration)
        {
            LogMethods("RestartGame: ");
            LogMethods(configuration.ToString());
            if (configuration.Validate())
            {
                Game.Restart(configuration);
            }
            else
            {
                OnError(GdkError.InvalidConfiguration);
            }
        }

        /// <summary>
        /// This is validated like RestartGame, but the game applies the restart through
        /// RestartAfterSpin.
        /// </summary>
        public void RestartGameAfterSpin(GdkConfiguration configuration)
        {
            LogMethods("RestartGameAfterSpin: ");
            LogMethods(configuration.ToString());
            if (configuration.Validate())
            {
                Game.RestartAfterSpin(configuration);
            }
            else
            {
                OnError(GdkError.InvalidConfiguration);
            }
        }

        /// <summary>
        /// Sets the balance on the game.  This is used to alert library consumers to
        /// possible balance issues.  For example if the balance isn't enough to stake using the
        /// current stake, then we should hint that something should be done.
        /// </summary>
        /// <param name="newBalance"></param>
        public void SetBalance(long newBalance)
        {
            LogMethods("SetBalance " + newBalance);
            Game.SetBalance(newBalance);
        }

        /// <summary>
        /// Used to mute the game if in a mode where all audio is turned off.  E.g. lobby play with
        /// the audio up immediately there should be no attempts to play a sound but audio buses
        /// will be left in mute rather than stopped to ensure fades etc complete.
        /// </summary>
        /// <param name="isMuted"></param>
        public void SetMuted(bool isMuted)
        {
            LogMethods("SetMuted " + isMuted);
            Game.SetMuted(isMuted);
        }
        
        public void SetEnabled(bool isEnabled)
        {
            LogMethods("SetEnabled " + isEnabled);
            Game.SetEnabled(isEnabled);
        }

        /// <summary>
        /// Provides a Canvas positioning system and rect transform positions for rendering any
        /// UI components.  The rects provided here indicate the position of the canvas on the screen.
        /// These are unity screen rects, not the screen space rects.
        /// </summary>
        /// <param name="displayX"></param>
        /// <param name="displayY"></param>
        /// <param name="portrait">Indicates if the game should be in the portrait orientation.
        /// In this configuration the provided width and height are reversed and rotated.  This is
        /// required since the Unity api cannot currently determine the orientation of the game.</param>
        /// <param name="platform">Indicates if this is a mobile (top or bottom canvas) or a stepper (left, and right canvas) game</param>
        /// <returns></returns>
        public Rect GetGameCanvas(int displayX, int displayY, bool portrait, SupportedPlatform platform)
        {
            // A new GdkCanvas is built on each call, so nothing is cached between calls.
            var gdkCanvas = new GdkCanvas();
            return gdkCanvas.GetCanvas(displayX, displayY, portrait, platform);
        }

        /// <summary>
        /// Indicates when there is a jackpot win available for the game to consume and how much is to be won.
        /// </summary>
        /// <param name="winId"></param>
        /// <param name="level"></param>
        /// <param name="winAmount"></param>
        public void JackpotWinAvailable(int winId, int level, long winAmount)
        {
            LogMethods("JackpotWinAvailable " + winId + ", " + level + ", " + winAmount);
            Game.JackpotWinAvailable(winId, level, winAmount);
        }

        /// <summary>
        /// Update the presented jackpot levels for the game to use during lobby play.
        /// </summary>
        /// <param name="levels"></param>
        public void UpdateJackpotLevels(long[] levels)
        {
            LogMethods("UpdateJackpotLevels " + LongsToString(levels));
            Game.UpdateJackpotLevels(levels);
        }

        /// <summary>
        /// Sets the game's jackpot levels back to the current values and then sends the targets, so
        /// the tickers count up from where the jackpots stand now, as after a bet change.
        /// </summary>
        public void ResetJackpots(long[] currentValues, long[] targetValues)
        {
            LogMethods("ResetJackpots " + LongsToString(currentValues) + " -> " + LongsToString(targetValues));
            Game.UpdateJackpotLevels(currentValues);
            Game.UpdateJackpotLevels(targetValues);
        }

        /// <summary>
        /// Sends the levels the game's jackpot tickers count towards.
        /// </summary>
        public void UpdateJackpots(long[] targetValues)
        {
            UpdateJackpotLevels(targetValues);
        }

        /// <summary>
        /// Every element is followed by a comma, including the last; for example {1, 2} becomes
        /// "1,2,". Null or empty input gives an empty string.
        /// </summary>
        private string LongsToString(long[] value)
        {
            if (value != null && value.Length > 0)
            {
                string stringValue = string.Empty;
                for (int i = 0; i < value.Length; i++)
                {
                    stringValue += value[i] + ",";
                }
                return stringValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// Destroys the game, reclaiming resources as appropriate.
        /// </summary>
        public void DestroyGame()
        {
            LogMethods("DestroyGame");
            Game.Destroy();
        }

        /// <summary>
        /// The game is always torn down at once, so immediate changes nothing here.
        /// </summary>
        public void DestroyGame(bool immediate)
        {
            DestroyGame();
        }

        /// <summary>
        /// Enables all logging from the GDK through the Log event
        /// </summary>
        public void EnableLogging()
        {
            _loggingEnabled = true;
        }

        /// <summary>
        /// Disables all logging through the Log event
        /// </summary>
        public void DisableLogging()
        {
            _loggingEnabled = false;
        }

        #endregion IGdkComponent

        #region GameDebugger

        /// <summary>
        /// This is a debug entry point; the feature number goes to the game as it is.
        /// </summary>
        public void Trigger(int feature)
        {
            LogMethods("Trigger " + feature);
            Game.Trigger(feature);
        }

        public void Spin()
        {
            Game.Spin();
        }

        public void IncrementBet()
        {
            Game.IncrementBet();
        }

        public void DecrementBet()
        {
            Game.DecrementBet();
        }

        public void MaxBet()
        {
            Game.MaxBet();
        }

        #endregion GameDebugger

        #region GameEvents

        private void OnPlayEnded()
        {
            LogCallback("OnPlayEnded");
            PlayEnded?.Invoke();
        }

        private void OnRoundPresented()
        {
            LogCallback("OnRoundPresented");
            RoundPresented?.Invoke();
        }

        private void OnFeatureEnded()
        {
            LogCallback("OnFeatureEnded");
            FeatureEnded?.Invoke();
        }

        private void OnBigWin()
        {
            LogCallback("OnBigWin");
            InformBigWin?.Invoke();
        }

        private void OnRoundEnded(RoundEndedPayload result)
        {
            LogCallback("OnRoundEnded");
            RoundEnded?.Invoke(result);
        }

        private void OnJackpotReadyForCollection(JackpotReadyForCollectionPayload result)
        {
            LogCallback("OnJackpotReadyForCollection");
            JackpotReadyForCollection?.Invoke(result);
        }

        private void OnJackpotTriggered(JackpotTriggeredPayload result)
        {
            LogCallback("OnJackpotTriggered");
            JackpotTriggered?.Invoke(result);
        }

        private void OnFeatureStarted()
        {
            LogCallback("OnFeatureStarted");
            FeatureStarted?.Invoke();
        }

        private void OnRoundStarted(RoundStartedPayload result)
        {
            LogCallback("OnRoundStarted");
            RoundStarted?.Invoke(result);
        }

        private void OnPlayStarted()
        {
            LogCallback("OnPlayStarted");
            PlayStarted?.Invoke();
        }

        private void OnCurrentBetChanged(long totalBet)
        {
            LogCallback("OnCurrentBetChanged " + totalBet);
            CurrentBetChanged?.Invoke(totalBet);
        }

        private void OnRecoveryStatus(RecoveryStatusPayload result)
        {
            // This dereferences result, so a null payload throws before listeners are told.
            LogCallback("Recovery Status " + result.Status.ToString());
            RecoveryStatusChanged?.Invoke(result);
        }

        private void OnGameDestroyed()
        {
            LogCallback("OnGameDestroyed");
            Destroyed?.Invoke();
        }

        private void OnLoaded()
        {
            LogCallback("OnLoaded");
            Loaded?.Invoke();
        }

        private void OnProgress(float result)
        {
            LogCallback("OnProgress " + result);
            Progress?.Invoke(result);
        }

        /// <summary>
        /// Errors raised inside this component, such as a bad configuration or a repeated input
        /// toggle, are routed through here too, so listeners see them the same way as errors from
        /// the game.
        /// </summary>
        private void OnError(GdkError result)
        {
            LogCallback("OnError " + result.Message);
            Error?.Invoke(result);
        }

        private void OnBalanceInsufficient(BalanceInsufficientPayload result)
        {
            LogCallback("OnBalanceInsufficient");
            BalanceInsufficient?.Invoke(result);
        }

        private void OnRestartStarted()
        {
            LogCallback("OnRestartStarted");
            RestartStarted?.Invoke();
        }

        private void OnRestartEnded()
        {
            LogCallback("OnRestartEnded");
            RestartEnded?.Invoke();
        }
        
        /// <summary>
        /// Log messages from the game go through the same logging check, so they are dropped while
        /// logging is disabled.
        /// </summary>
        private void OnLog(string message)
        {
            LogCallback(message);
        }

        #endregion GameEvents
    }
}
