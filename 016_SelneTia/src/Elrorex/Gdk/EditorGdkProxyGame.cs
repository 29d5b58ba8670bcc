/*
 * Forwards one game interface to one of two engines, a real one and a fake one, both built up
 * front and switchable at run time. Every call, property and setter goes to whichever engine is
 * current. Every engine event is relayed through this object's own events, so subscribers attach
 * once and keep their handlers across switches. Switching destroys the old engine and moves the
 * relay handlers from it to the new one, so only the current engine's events reach subscribers.
 */
using System;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Payload;

namespace Elrorex.Gdk
{
    public class EditorGdkProxyGame : IGdkGame
    {
        /// <summary>
        /// Real engine instance, kept for the proxy's whole lifetime; switching back to it reuses
        /// this object rather than building a new one.
        /// </summary>
        private readonly IGdkGame _gdkGame;
        
        /// <summary>
        /// Fake engine instance, likewise created once and reused on every switch to fake mode.
        /// </summary>
        private readonly IGdkGame _fakeGdkGame;
        
        /// <summary>
        /// Engine that receives all calls and whose events are relayed; it is null only until the
        /// constructor's EnableFakeGame call sets it, so no member may run before that.
        /// </summary>
        private IGdkGame _currentGame;

        /// <summary>
        /// Both engines are constructed even though only one is active; the flag only picks which
        /// one is current first.
        /// </summary>
        public EditorGdkProxyGame(bool isDefaultFakeGame = true)
        {
            _gdkGame = new GdkGame();
            _fakeGdkGame = new FakeGdkGame();
            
            // With _currentGame still null, this call skips the destroy and unregister branch and
            // only selects and subscribes the chosen engine.
            EnableFakeGame(isDefaultFakeGame);
        }
        
        /// <summary>
        /// Subscribers attach to the proxy's events, not to an engine's, so their handlers survive
        /// engine switches; each event is raised only from the matching On handler below.
        /// </summary>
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
        
        public event Action<bool> GameRulesToggled;
        
        public event Action Destroyed;
        
        public event Action<GdkError> Error;

        public event Action RestartStarted;
        
        public event Action RestartEnded;
        
        public event Action<string> Log;

        /// <summary>
        /// Enable the fake game
        /// </summary>
        /// <param name="isEnabled">True when the fake game will be enabled; otherwise false</param>
        public void EnableFakeGame(bool isEnabled)
        {
            // The null check covers the first call from the constructor, when there is no previous
            // engine to tear down.
            if (_currentGame != null)
            {
                var isFakeGameCurrentEnabled = _currentGame == _fakeGdkGame;
                // Returning when the mode already matches prevents a second RegisterEventCallbacks
                // on the same engine, which would relay each of its events twice.
                if (isFakeGameCurrentEnabled == isEnabled)
                {
                    return;
                }
                
                // Destroy runs before the handlers are removed, so any event the old engine raises
                // during Destroy, such as Destroyed, still reaches the proxy's subscribers.
                _currentGame.Destroy();
                // After this line the old engine's events no longer reach the proxy, even though
                // the instance stays alive in its readonly field.
                UnregisterEventCallbacks(_currentGame);
            }

            // Example: with the fake engine current, EnableFakeGame(false) destroys and detaches
            // the fake engine, then selects _gdkGame here and attaches the relay handlers to it.
            _currentGame = isEnabled ? _fakeGdkGame : _gdkGame;
            
            RegisterEventCallbacks(_currentGame);
        }
        
        /// <summary>
        /// Must attach exactly the events that UnregisterEventCallbacks detaches; an event added to
        /// one list but not the other would keep relaying from an inactive engine or stop relaying
        /// after a switch.
        /// </summary>
        private void RegisterEventCallbacks(IGdkGame game)
        {
            game.BalanceInsufficient += OnBalanceInsufficient;
            game.Error += OnError;
            game.Progress += OnProgress;
            game.Loaded += OnLoaded;
            game.Destroyed += OnGameDestroyed;
            game.RecoveryStatusChanged += OnRecoveryStatus;
            game.CurrentBetChanged += OnCurrentBetChanged;
            game.PlayStarted += OnPlayStarted;
            game.RoundStarted += OnRoundStarted;
            game.FeatureStarted += OnFeatureStarted;
            game.JackpotTriggered += OnJackpotTriggered;
            game.JackpotReadyForCollection += OnJackpotReadyForCollection;
            game.RoundEnded += OnRoundEnded;
            game.InformBigWin += OnBigWin;
            game.FeatureEnded += OnFeatureEnded;
            game.RoundPresented += OnRoundPresented;
            game.PlayEnded += OnPlayEnded;
            game.RestartStarted += OnRestartStarted;
            game.RestartEnded += OnRestartEnded;
            game.Log += OnLog;
            game.GameRulesToggled += OnGameRulesToggled;
        }
        
        /// <summary>
        /// Mirror of RegisterEventCallbacks; removing a handler that is not attached is a no-op for
        /// C# events, but a missing line here would leave that handler on the old engine.
        /// </summary>
        private void UnregisterEventCallbacks(IGdkGame game)
        {
            game.BalanceInsufficient -= OnBalanceInsufficient;
            game.Error -= OnError;
            game.Progress -= OnProgress;
            game.Loaded -= OnLoaded;
            game.Destroyed -= OnGameDestroyed;
            game.RecoveryStatusChanged -= OnRecoveryStatus;
            game.CurrentBetChanged -= OnCurrentBetChanged;
            game.PlayStarted -= OnPlayStarted;
            game.RoundStarted -= OnRoundStarted;
            game.FeatureStarted -= OnFeatureStarted;
            game.JackpotTriggered -= OnJackpotTriggered;
            game.JackpotReadyForCollection -= OnJackpotReadyForCollection;
            game.RoundEnded -= OnRoundEnded;
            game.InformBigWin -= OnBigWin;
            game.FeatureEnded -= OnFeatureEnded;
            game.RoundPresented -= OnRoundPresented;
            game.PlayEnded -= OnPlayEnded;
            game.RestartStarted -= OnRestartStarted;
            game.RestartEnded -= OnRestartEnded;
            game.Log -= OnLog;
            game.GameRulesToggled -= OnGameRulesToggled;
        }

        /// <summary>
        /// State properties read the current engine, so after a switch they report the newly
        /// selected instance's values, not those of the engine used before.
        /// </summary>
        public bool IsRunning => _currentGame.IsRunning;

        public bool IsRestarting => _currentGame.IsRestarting;

        public bool IsRecovering => _currentGame.IsRecovering;

        public bool IsPlaying => _currentGame.IsPlaying;

        /// <summary>
        /// Setting this only affects the current engine; the other engine keeps its own value and
        /// exposes it when switched back in.
        /// </summary>
        public bool IsAutospinning
        {
            get => _currentGame.IsAutospinning;
            set => _currentGame.IsAutospinning = value;
        }

        public bool IsPendingRestart => _currentGame.IsPendingRestart;

        /// <summary>
        /// Like IsAutospinning, a bet index set before a switch is not carried to the other engine.
        /// </summary>
        public int BetIndex
        {
            get => _currentGame.BetIndex;
            set => _currentGame.BetIndex = value;
        }

        public RecoveryStatus CurrentRecoveryStatus => _currentGame.CurrentRecoveryStatus;

        public GdkConfiguration InitialConfiguration => _currentGame.InitialConfiguration;

        public string GetDeviceType()
        {
            return _currentGame.GetDeviceType();
        }
        
        public string GetDeviceVersion()
        {
            return _currentGame.GetDeviceVersion();
        }

        /// <summary>
        /// Configuration goes only to the current engine; an engine selected later by
        /// EnableFakeGame does not receive it from the proxy.
        /// </summary>
        public void Create(GdkConfiguration configuration)
        {
            _currentGame.Create(configuration);
        }

        public void ClearRecoveryData()
        {
            _currentGame.ClearRecoveryData();
        }

        public void Render()
        {
            _currentGame.Render();
        }

        public void Pause(bool isPaused)
        {
            _currentGame.Pause(isPaused);
        }

        public void Spin()
        {
            _currentGame.Spin();
        }

        public void Restart(GdkConfiguration configuration)
        {
            _currentGame.Restart(configuration);
        }

        public void RestartAfterSpin(GdkConfiguration configuration)
        {
            _currentGame.RestartAfterSpin(configuration);
        }

        /// <summary>
        /// The immediate argument is dropped; both overloads make the same parameterless call on
        /// the current engine.
        /// </summary>
        public void Destroy(bool immediate = false)
        {
            // The engines always destroy at once.
            _currentGame.Destroy();
        }

        /// <summary>
        /// Destroys only the current engine and keeps its relay handlers attached, so a Destroyed
        /// event it raises is forwarded as usual.
        /// </summary>
        public void Destroy()
        {
            _currentGame.Destroy();
        }

        public void TouchStart(GdkTouch touch)
        {
            _currentGame.TouchStart(touch);
        }

        public void TouchMove(GdkTouch touch)
        {
            _currentGame.TouchMove(touch);
        }

        public void TouchEnd(GdkTouch touch)
        {
            _currentGame.TouchEnd(touch);
        }

        public void SetBalance(long newBalance)
        {
            _currentGame.SetBalance(newBalance);
        }

        public void SetMuted(bool isMuted)
        {
            _currentGame.SetMuted(isMuted);
        }

        public void SetVolume(float volume)
        {
            _currentGame.SetVolume(volume);
        }

        public void SetEnabled(bool isEnabled)
        {
            _currentGame.SetEnabled(isEnabled);
        }

        public void Trigger(int feature)
        {
            _currentGame.Trigger(feature);
        }

        public void JackpotWinAvailable(int winId, int tierPosition, long winAmount)
        {
            _currentGame.JackpotWinAvailable(winId, tierPosition, winAmount);
        }

        public void ResetJackpots(long[] current, long[] target)
        {
            // As GdkComponent.ResetJackpots: the engines take levels only, the current ones then the target ones.
            _currentGame.UpdateJackpotLevels(current);
            // Example: current {100, 200} and target {150, 250} give two level updates, and {150,
            // 250} is the last array the engine receives.
            _currentGame.UpdateJackpotLevels(target);
        }

        /// <summary>
        /// The target array is passed on as plain levels, the same call UpdateJackpotLevels makes.
        /// </summary>
        public void UpdateJackpots(long[] target)
        {
            _currentGame.UpdateJackpotLevels(target);
        }

        public void UpdateJackpotLevels(long[] levels)
        {
            _currentGame.UpdateJackpotLevels(levels);
        }

        public void IncrementBet()
        {
            _currentGame.IncrementBet();
        }

        public void DecrementBet()
        {
            _currentGame.DecrementBet();
        }

        public void MaxBet()
        {
            _currentGame.MaxBet();
        }

        public void SetOptionalAssetsAvailable(bool isAvailable)
        {
            _currentGame.SetOptionalAssetsAvailable(isAvailable);
        }

        public void GameCoordinateTouchStart(GdkTouch touch)
        {
            _currentGame.GameCoordinateTouchStart(touch);
        }

        public void GameCoordinateTouchMove(GdkTouch touch)
        {
            _currentGame.GameCoordinateTouchMove(touch);
        }

        public void GameCoordinateTouchEnd(GdkTouch touch)
        {
            _currentGame.GameCoordinateTouchEnd(touch);
        }

        /// <summary>
        /// Each On handler below re-raises its event on the proxy with the same argument; the
        /// null-conditional Invoke makes a relay with no subscribers a no-op.
        /// </summary>
        private void OnGameRulesToggled(bool isShowingGameRules)
        {
            GameRulesToggled?.Invoke(isShowingGameRules);
        }

        private void OnLog(string message)
        {
            Log?.Invoke(message);
        }

        private void OnRestartEnded()
        {
            RestartEnded?.Invoke();
        }

        private void OnRestartStarted()
        {
            RestartStarted?.Invoke();
        }

        private void OnPlayEnded()
        {
            PlayEnded?.Invoke();
        }

        private void OnRoundPresented()
        {
            RoundPresented?.Invoke();
        }

        private void OnFeatureEnded()
        {
            FeatureEnded?.Invoke();
        }

        private void OnBigWin()
        {
            InformBigWin?.Invoke();
        }

        private void OnRoundEnded(RoundEndedPayload payload)
        {
            RoundEnded?.Invoke(payload);
        }

        private void OnJackpotReadyForCollection(JackpotReadyForCollectionPayload payload)
        {
            JackpotReadyForCollection?.Invoke(payload);
        }

        private void OnJackpotTriggered(JackpotTriggeredPayload payload)
        {
            JackpotTriggered?.Invoke(payload);
        }

        private void OnFeatureStarted()
        {
            FeatureStarted?.Invoke();
        }

        private void OnRoundStarted(RoundStartedPayload payload)
        {
            RoundStarted?.Invoke(payload);
        }

        private void OnPlayStarted()
        {
            PlayStarted?.Invoke();
        }

        private void OnCurrentBetChanged(long bet)
        {
            CurrentBetChanged?.Invoke(bet);
        }

        /// <summary>
        /// The engine's RecoveryStatusChanged is relayed under the same event name, though the
        /// handler is named OnRecoveryStatus.
        /// </summary>
        private void OnRecoveryStatus(RecoveryStatusPayload payload)
        {
            RecoveryStatusChanged?.Invoke(payload);
        }

        /// <summary>
        /// Relays the engine's Destroyed, including the one raised when EnableFakeGame destroys the
        /// outgoing engine before detaching it.
        /// </summary>
        private void OnGameDestroyed()
        {
            Destroyed?.Invoke();
        }

        private void OnLoaded()
        {
            Loaded?.Invoke();
        }

        private void OnProgress(float progress)
        {
            Progress?.Invoke(progress);
        }

        /// <summary>
        /// Errors are relayed only from the current engine; an engine that was switched out has its
        /// Error handler detached.
        /// </summary>
        private void OnError(GdkError error)
        {
            Error?.Invoke(error);
        }

        private void OnBalanceInsufficient(BalanceInsufficientPayload payload)
        {
            BalanceInsufficient?.Invoke(payload);
        }
    }
}
