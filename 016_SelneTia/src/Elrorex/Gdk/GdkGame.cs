/*
 * Bridges a Unity host to a native game engine in both directions. Commands go out as a method
 * name plus a JSON array of arguments through UnityHandleCall, and most of them first require
 * IsRunning, which only a successful Create sets. Native events come back through one static
 * callback and are dispatched by event name to handlers. Those handlers parse the JSON, update the
 * playing, recovering, restarting and autospin state, and raise the matching C# events. Create and
 * Restart are deferred to a later frame through GdkScheduler. A per-game, per-player load counter
 * kept in PlayerPrefs flags recovery data as corrupted after repeated load attempts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Input;
using Elrorex.Gdk.Payload;
using AOT;
using CodeTitans.JSon;
using UnityEngine;

namespace Elrorex.Gdk
{
    public class GdkGame : IGdkGame
    {
        private IGdkNative _gdkNative;

        /// <summary>
        /// Signature the native side calls back with: the event name and its values as a JSON
        /// object string.
        /// </summary>
        private delegate void EventCallbackDelegate(string eventName, string values);

        /// <summary>
        /// Seconds ClearRecoveryData waits before AutoSpin fires the next automatic spin.
        /// </summary>
        private const float AutoPlayDelay = 1f;
        /// <summary>
        /// Set when a recovery status other than Entered, Complete or RecoveryPoint arrives; while
        /// set, a later Complete status does not start play. Only the constructor and Destroy clear
        /// it.
        /// </summary>
        private bool _hasFailedRecovery;
        /// <summary>
        /// True from the moment ClearRecoveryData schedules AutoSpin until AutoSpin runs or
        /// autospin is toggled.
        /// </summary>
        private bool _isWaitingForNextSpin;
        private bool _isAutoPlayEnabled;
        private GdkConfiguration _initialConfiguration;
        private GdkConfiguration _restartConfiguration;
        /// <summary>
        /// Feature requested through Trigger while autospinning, sent by the next AutoSpin in place
        /// of a spin; -1 means none is pending.
        /// </summary>
        private int _autospinFeature = -1;
        /// <summary>
        /// Held in a static field so the delegate whose function pointer is handed to native code
        /// stays reachable and is not garbage collected while native code can still call it.
        /// </summary>
        private static EventCallbackDelegate _eventCallback;
        /// <summary>
        /// Maps a native event name to the multicast handler registered for it. Being static, it is
        /// shared by every instance and read from the static EventCallbackHandler.
        /// </summary>
        private static Dictionary<string, Action<IJSonObject>> _eventCallbacks;

        public GdkGame()
        {
            IsRunning = false;
            IsRestarting = false;
            IsRecovering = false;
            IsPlaying = false;
            IsAutospinning = false;
            _hasFailedRecovery = false;

            // Replacing the static dictionary here means native events are routed only to the
            // handlers of the most recently constructed instance.
            _eventCallbacks = new Dictionary<string, Action<IJSonObject>>();

            // Registration happens in the constructor, so the native callback pointer is installed
            // before Create is ever called.
            InitEventCallback();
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
        /// <summary>
        /// Initialised with an empty delegate so the many Error(...) calls in this class can fire
        /// without a null check even when nobody subscribes.
        /// </summary>
        public event Action<GdkError> Error = delegate { };
        public event Action RestartStarted;
        public event Action RestartEnded;
        public event Action<string> Log;
        // Not raised: this engine does not register the game rules notification.
        #pragma warning disable 67
        public event Action<bool> GameRulesToggled;
        #pragma warning restore 67

        /// <summary>
        /// Created lazily on first use, so the constructor's InitEventCallback is what first
        /// instantiates the native wrapper.
        /// </summary>
        IGdkNative GdkNative
        {
            get
            {
                if (_gdkNative == null)
                    _gdkNative = new GdkNative();
                return _gdkNative;
            }
        }

        void InitEventCallback()
        {
            // The static field must be assigned before the pointer is taken, so that the pointer
            // refers to a delegate that is kept alive.
            _eventCallback = EventCallbackHandler;
            IntPtr eventCallbackFunctionPtrPtr = Marshal.GetFunctionPointerForDelegate(_eventCallback);
            GdkNative.UnitySetEventCallbackFunction(eventCallbackFunctionPtrPtr);
            // Only the events registered below are ever dispatched; any other name arriving from
            // native code is ignored by EventCallbackHandler.
            RegisterEventCallBack(GdkEvent.AutoPlayToggled, OnAutoPlayToggled);
            RegisterEventCallBack(GdkEvent.BalanceInsufficient, OnBalanceInsufficient);
            RegisterEventCallBack(GdkEvent.Error, OnError);
            RegisterEventCallBack(GdkEvent.Loading, OnLoading);
            RegisterEventCallBack(GdkEvent.Loaded, OnLoaded);
            RegisterEventCallBack(GdkEvent.RecoveryStatus, OnRecoveryStatus);
            RegisterEventCallBack(GdkEvent.StakeChanged, OnStakeChanged);
            RegisterEventCallBack(GdkEvent.RoundStarted, OnRoundStarted);
            RegisterEventCallBack(GdkEvent.FeatureStarted, OnFeatureStarted);
            RegisterEventCallBack(GdkEvent.TriggerJackpotWin, OnTriggerJackpotWin);
            RegisterEventCallBack(GdkEvent.CollectJackpotWin, OnCollectJackpotWin);
            RegisterEventCallBack(GdkEvent.RoundEnded, OnRoundEnded);
            RegisterEventCallBack(GdkEvent.InformBigWin, OnBigWin);
            RegisterEventCallBack(GdkEvent.FeatureEnded, OnFeatureEnded);
            RegisterEventCallBack(GdkEvent.RoundPresented, OnRoundPresented);
        }

        /// <summary>
        /// Native code can only call back into static methods under ahead-of-time compilation, and
        /// the attribute marks this method as a reverse P/Invoke target with the given delegate
        /// type.
        /// </summary>
        [MonoPInvokeCallback(typeof(EventCallbackDelegate))]
        static void EventCallbackHandler(string eventName, string values)
        {
            // Unknown event names are dropped. For known ones, the values string is parsed once
            // and the same object is passed to every combined handler.
            if (_eventCallbacks.ContainsKey(eventName) && _eventCallbacks[eventName] != null)
            {
                Action<IJSonObject> eventCallback = _eventCallbacks[eventName];
                JSonReader reader = new JSonReader();

                eventCallback(reader.ReadAsJSonObject(values));
            }
        }

        void RegisterEventCallBack(GdkEvent gdkEvent, Action<IJSonObject> callBack)
        {
            if (!_eventCallbacks.ContainsKey(gdkEvent.Name))
            {
                _eventCallbacks.Add(gdkEvent.Name, callBack);
            }
            else
            {
                // A second registration for the same event is chained with Delegate.Combine, so
                // both handlers run in registration order instead of the first being replaced.
                _eventCallbacks[gdkEvent.Name] = (Action<IJSonObject>) Delegate.Combine(_eventCallbacks[gdkEvent.Name], callBack);
            }
        }

        #region IGdkGame

        public bool IsRunning { get; private set; }

        public bool IsRestarting { get; private set; }

        public bool IsRecovering { get; private set; }

        public bool IsPlaying { get; private set; }

        public RecoveryStatus CurrentRecoveryStatus { get; private set; }

        /// <summary>
        /// The getter reflects the local flag only. The setter forces false without notifying
        /// native code when the game is not running. On a real change it notifies native code,
        /// starts a spin when enabling, and releases any scheduled autospin wait by ending play.
        /// </summary>
        public bool IsAutospinning
        {
            get { return _isAutoPlayEnabled; }
            set
            {
                if (!IsRunning)
                {
                    _isAutoPlayEnabled = false;
                    return;
                }

                // Setting the same value again is a no-op, so neither notifyAutoPlay nor Spin is
                // sent twice.
                if (value != _isAutoPlayEnabled)
                {
                    _isAutoPlayEnabled = value;
                    NotifyAutoPlay(_isAutoPlayEnabled);
                    // Enabling spins immediately through StartAutoplay instead of waiting for the
                    // next AutoSpin.
                    if (_isAutoPlayEnabled)
                        StartAutoplay();
                    // If we're waiting we need to clear it or the game will be stuck
                    if (_isWaitingForNextSpin)
                    {
                        _isWaitingForNextSpin = false;
                        TriggerPlayEnded();
                    }
                }
            }
        }

        /// <summary>
        /// Sends the new autoplay state as a one-element JSON array, for example [true], to
        /// notifyAutoPlay.
        /// </summary>
        void NotifyAutoPlay(bool isEnabled)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(isEnabled);
            }
            GdkNative.UnityHandleCall("notifyAutoPlay", jWriter.ToString());
        }

        /// <summary>
        /// Re-checks the flag so that a spin is only issued while autospin is still on.
        /// </summary>
        void StartAutoplay()
        {
            if (IsAutospinning)
            {
                Spin();
            }
        }

        /// <summary>
        /// A stored feature index of -1 means no feature is queued for the next autospin.
        /// </summary>
        bool IsAutospinFeatureSpin
        {
            get { return _autospinFeature != -1; }
        }

        void ClearAutospinFeature()
        {
            _autospinFeature = -1;
        }

        /// <summary>
        /// The getter returns 0 without contacting native code when the game is not running;
        /// otherwise it reads the integer under "r" from getBetIndex. The setter sends the index as
        /// a one-element array to setBet and keeps no local copy.
        /// </summary>
        public int BetIndex
        {
            get
            {
                if (!IsRunning)
                    return 0;
                var result = GdkNative.UnityHandleCall("getBetIndex", string.Empty);
                var jHandler = new JSonReader();

                var jsonObject = jHandler.ReadAsJSonObject(result);

                return jsonObject["r"].Int32Value;
            }
            set
            {
                if (!IsRunning)
                {
                    Error(GdkError.GameNotStarted);
                    return;
                }

                var jWriter = new JSonWriter();
                using (jWriter.WriteArray())
                {
                    jWriter.WriteValue(value);
                }

                GdkNative.UnityHandleCall("setBet", jWriter.ToString());
            }
        }

        public GdkConfiguration InitialConfiguration
        {
            get { return _initialConfiguration; }
        }

        /// <summary>
        /// True while a restart configuration is stored and not yet consumed by AttemptRestart.
        /// </summary>
        public bool IsPendingRestart
        {
            get { return _restartConfiguration != null; }
        }

        /// <summary>
        /// Rejects a second Create while running. It stores the configuration, runs the
        /// recovery-counter check synchronously (which may raise RecoveryStatusChanged before any
        /// native game exists), then defers the native createGame call to the next frame.
        /// </summary>
        public void Create(GdkConfiguration configuration)
        {
            if (IsRunning)
            {
                Error(GdkError.GameAlreadyCreated);
                return;
            }

            _initialConfiguration = configuration;
            WorkaroundCorruptedRecoveryCrash();
            WorkaroundBrokenGameRecovery();

            GdkScheduler.NextFrame(AttemptCreate);
        }

        /// <summary>
        /// Sets IsRunning only when createGame returns a response whose "r" is true. A null
        /// response or a false "r" raises LoadingError. Any exception, including one from parsing
        /// the response, is logged and raised as GenericError.
        /// </summary>
        void AttemptCreate()
        {
            try
            {
                var response = GdkNative.UnityHandleCall("createGame", _initialConfiguration.ToString());
                if (response == null)
                {
                    Error(GdkError.LoadingError);
                    return;
                }
                
                var jHandler = new JSonReader();
                var jsonResult = jHandler.ReadAsJSonObject(response);
                if (!jsonResult["r"].BooleanValue)
                {
                    Error(GdkError.LoadingError);
                    return;
                }

                IsRunning = true;
            }
            catch (Exception e)
            {
                LogInfo("Unknown Create Error: " + e);
                Error(GdkError.GenericError);
            }
        }

        /// <summary>
        /// RestartStarted fires immediately, while the native restartGame call happens on the next
        /// frame in AttemptRestart.
        /// </summary>
        public void Restart(GdkConfiguration configuration)
        {
            if (RestartStarted != null)
                RestartStarted();

            _restartConfiguration = configuration;
            GdkScheduler.NextFrame(AttemptRestart);
        }

        /// <summary>
        /// Consumes the stored restart configuration, making it the new InitialConfiguration, and
        /// calls restartGame. IsRestarting becomes true only on a true "r", so that the following
        /// Loaded event is routed to OnRestartComplete.
        /// </summary>
        void AttemptRestart()
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            // The pending configuration is cleared before the native call, so IsPendingRestart is
            // false afterwards even when the restart fails.
            _initialConfiguration = _restartConfiguration;
            _restartConfiguration = null;

            try
            {
                var response = GdkNative.UnityHandleCall("restartGame", _initialConfiguration.ToString());
                if (response == null)
                {
                    Error(GdkError.RestartGameError);
                    IsRestarting = false;
                    return;
                }

                var jHandler = new JSonReader();
                var jsonResult = jHandler.ReadAsJSonObject(response);
                if (!jsonResult["r"].BooleanValue)
                {
                    Error(GdkError.RestartGameError);
                    IsRestarting = false;
                    return;
                }

                IsRestarting = true;
            }
            catch (Exception e)
            {
                LogInfo("Unknown Restart Error: " + e);
                Error(GdkError.GenericError);
                IsRestarting = false;
            }
        }

        /// <summary>
        /// Stores the configuration and restarts at once if no play is in progress. Otherwise
        /// TriggerPlayEnded applies it when the play ends. Calling again before then replaces the
        /// stored configuration, so the last one wins.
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
        /// Flags are reset before Destroyed fires and before destroyGame is sent. Because IsRunning
        /// is already false, the IsAutospinning setter takes its early branch and sends no
        /// notifyAutoPlay.
        /// </summary>
        public void Destroy()
        {
            IsRunning = false;
            IsRestarting = false;
            IsRecovering = false;
            IsPlaying = false;
            IsAutospinning = false;
            _hasFailedRecovery = false;

            if (Destroyed != null)
                Destroyed();

            GdkNative.UnityHandleCall("destroyGame", string.Empty);
        }

        /// <summary>
        /// Re-enables input, which OnRoundPresented disables, and clears native recovery data. It
        /// then either schedules the next automatic spin after AutoPlayDelay seconds or ends the
        /// current play on the next frame.
        /// </summary>
        public void ClearRecoveryData()
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }
            SetEnabled(true);
            GdkNative.UnityHandleCall("clearRecoveryData", string.Empty);
            if (IsAutospinning)
            {
                _isWaitingForNextSpin = true;
                // _isWaitingForNextSpin is set first so that turning autospin off during the delay
                // can still end the play.
                GdkScheduler.AfterSeconds(AutoPlayDelay, AutoSpin);
            }
            else if (IsPlaying)
            {
                GdkScheduler.AfterFrame(TriggerPlayEnded);
            }
        }

        /// <summary>
        /// Acknowledges a saved recovery point with an empty argument array.
        /// </summary>
        public void RecoverySaved()
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("recoverySaved", "[]");
        }

        /// <summary>
        /// When running, queues render event 1 from the native render callback on Unity's render
        /// thread. Unity's cached graphics state is invalidated on every call, because native
        /// rendering may have changed it. Failures raise RenderError.
        /// </summary>
        public void Render()
        {
            try
            {
                if (IsRunning)
                    GL.IssuePluginEvent(GdkNative.UnityGetRenderEventFunc(), 1);

                GL.InvalidateState();
            }
            catch (Exception e)
            {
                LogInfo("Unknown Render Error: " + e);
                Error(GdkError.RenderError);
            }
        }

        /// <summary>
        /// Sends the pause state as a one-element array, for example [true].
        /// </summary>
        public void Pause(bool isPaused)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(isPaused);
            }

            GdkNative.UnityHandleCall("setPaused", jWriter.ToString());
        }      
        
        /// <summary>
        /// Sends a single spin request with no arguments; round progress is reported back through
        /// the RoundStarted and RoundEnded events.
        /// </summary>
        public void Spin()
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("spin", string.Empty);
        }

        /// <summary>
        /// The three Touch methods forward the touch's string form to startTouch, moveTouch and
        /// endTouch. The GameCoordinate variants below do the same through their own native
        /// methods.
        /// </summary>
        public void TouchStart(GdkTouch touch)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("startTouch", touch.ToString());
        }

        public void TouchMove(GdkTouch touch)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("moveTouch", touch.ToString());
        }

        public void TouchEnd(GdkTouch touch)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("endTouch", touch.ToString());
        }

        public void GameCoordinateTouchStart(GdkTouch touch)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("startGameCoordinateTouch", touch.ToString());
        }

        public void GameCoordinateTouchMove(GdkTouch touch)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("moveGameCoordinateTouch", touch.ToString());
        }

        public void GameCoordinateTouchEnd(GdkTouch touch)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("endGameCoordinateTouch", touch.ToString());
        }

        /// <summary>
        /// Sends the balance as a one-element array of a 64-bit integer.
        /// </summary>
        public void SetBalance(long newBalance)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(newBalance);
            }

            GdkNative.UnityHandleCall("setBalance", jWriter.ToString());
        }

        public void SetMuted(bool isMuted)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(isMuted);
            }

            GdkNative.UnityHandleCall("setMuted", jWriter.ToString());
        }

        public void SetVolume(float volume)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(volume);
            }

            GdkNative.UnityHandleCall("setVolume", jWriter.ToString());
        }

        /// <summary>
        /// While autospinning, the feature is only queued, replacing any earlier queued one, and
        /// AutoSpin sends it instead of its next spin. For example, Trigger(3) during autospin
        /// stores 3, and the next AutoSpin sends trigger [3] and resets the value to -1. Outside
        /// autospin the feature is sent at once.
        /// </summary>
        public void Trigger(int feature)
        {
            if (IsAutospinning)
            {
                _autospinFeature = feature;
            } else
            {
                TriggerFeature(feature);
            }
        }

        void TriggerFeature(int feature)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(feature);
            }

            GdkNative.UnityHandleCall("trigger", jWriter.ToString());
        }

        /// <summary>
        /// Sent with true by ClearRecoveryData and with false by OnRoundPresented, bracketing the
        /// time between a presented round and its recovery data being cleared.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(isEnabled);
            }

            GdkNative.UnityHandleCall("setEnabled", jWriter.ToString());
        }

        /// <summary>
        /// The level is sent one higher than given, matching OnTriggerJackpotWin, which subtracts
        /// one. For example, level 0 goes out as [winId, 1, winAmount].
        /// </summary>
        public void JackpotWinAvailable(int winId, int level, long winAmount)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(winId);
                jWriter.WriteValue(level + 1);
                jWriter.WriteValue(winAmount);
            }

            GdkNative.UnityHandleCall("jackpotWinAvailable", jWriter.ToString());
        }

        /// <summary>
        /// Unlike most commands, this returns silently without raising Error when the game is not
        /// running or the array is null or empty.
        /// </summary>
        public void UpdateJackpotLevels(long[] levels)
        {
            if (!IsRunning || levels == null || levels.Length == 0)
            {
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                foreach (var level in levels)
                {
                    jWriter.WriteValue(level);
                }
            }

            // The written array is wrapped in another pair of brackets so that native code
            // receives the whole list as a single argument. For example, levels {100, 250} are
            // sent as [[100,250]].
            GdkNative.UnityHandleCall("updateJackpotLevels", "[" + jWriter.ToString() + "]");
        }


        public void IncrementBet()
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("incrementBet", string.Empty);
        }

        public void DecrementBet()
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("decrementBet", string.Empty);
        }

        public void MaxBet()
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            GdkNative.UnityHandleCall("maxBet", string.Empty);
        }

        public void SetOptionalAssetsAvailable(bool isAvailable)
        {
            if (!IsRunning)
            {
                Error(GdkError.GameNotStarted);
                return;
            }

            var jWriter = new JSonWriter();
            using (jWriter.WriteArray())
            {
                jWriter.WriteValue(isAvailable);
            }

            GdkNative.UnityHandleCall("setOptionalAssetsAvailable", jWriter.ToString());
        }

        /// <summary>
        /// Neither this method nor GetDeviceVersion checks IsRunning before calling native code.
        /// </summary>
        public string GetDeviceType()
        {
            return GdkNative.GetDeviceType();
        }

        public string GetDeviceVersion()
        {
            // Reads the version string from the "r" field of the gdkVersion response.
            string response = GdkNative.UnityHandleCall("gdkVersion", string.Empty);
            
            var jHandler = new JSonReader();
            var jsonResult = jHandler.ReadAsJSonObject(response);
            return jsonResult["r"].StringValue;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// IsPlaying is set before PlayStarted fires, so subscribers already see the play as
        /// active.
        /// </summary>
        void TriggerPlayStarted()
        {
            IsPlaying = true;

            if (PlayStarted != null)
                PlayStarted();
        }

        /// <summary>
        /// Clears IsPlaying and IsRecovering before PlayEnded fires. Only afterwards is any restart
        /// stored by RestartAfterSpin applied, so that the restart happens outside a play.
        /// </summary>
        void TriggerPlayEnded()
        {
            IsPlaying = false;
            IsRecovering = false;

            if (PlayEnded != null)
                PlayEnded();

            OnPendingRestart();
        }


        void OnPendingRestart()
        {
            if (IsPendingRestart)
            {
                Restart(_restartConfiguration);
            }
        }

        /// <summary>
        /// Runs AutoPlayDelay seconds after ClearRecoveryData. The wait flag is cleared first, and
        /// the action is chosen at run time: autospin off means nothing, a queued feature means
        /// trigger, otherwise spin.
        /// </summary>
        void AutoSpin()
        {
            _isWaitingForNextSpin = false;
            // if the game is no longer running then turn off auto spin
            if (!IsRunning)
            {
                IsAutospinning = false;
                return;
            }

            if (IsAutospinning)
            {
                if (IsAutospinFeatureSpin)
                {
                    TriggerFeature(_autospinFeature);
                    ClearAutospinFeature();
                }
                else
                {
                    Spin();
                }
            }
        }

        /// <summary>
        /// Only the first round of a play raises PlayStarted. The payload is parsed only when
        /// RoundStarted has subscribers, and wager_per_level defaults to 0 when absent.
        /// </summary>
        void OnRoundStarted(IJSonObject jsonObject)
        {
            if (!IsPlaying)
                TriggerPlayStarted();

            if (RoundStarted != null)
            {
                long wager = jsonObject["wager"].Int64Value;
                long token = jsonObject["token"].Int64Value;
                string sessionId = jsonObject["session_id"].StringValue;
                string signature = jsonObject["signature"].StringValue;
                long wagerPerLevel = jsonObject.Contains("wager_per_level") ? jsonObject["wager_per_level"].Int64Value : 0;
                RoundStartedPayload payload = new RoundStartedPayload(wager, token, sessionId, signature, wagerPerLevel);

                RoundStarted(payload);
            }
        }

        void OnBigWin(IJSonObject jsonObject)
        {
            if (InformBigWin != null)
                InformBigWin();
        }

        /// <summary>
        /// Input is disabled once a round has been presented and is re-enabled when
        /// ClearRecoveryData is called.
        /// </summary>
        void OnRoundPresented(IJSonObject jsonObject)
        {
            SetEnabled(false);

            if (RoundPresented != null)
                RoundPresented();
        }

        void OnFeatureEnded(IJSonObject jsonObject)
        {
            if (FeatureEnded != null)
                FeatureEnded();
        }

        void OnStakeChanged(IJSonObject jsonObject)
        {
            if (CurrentBetChanged != null)
            {
                // The new stake is read as a 64-bit integer from "value".
                long newValue = jsonObject["value"].Int64Value;

                CurrentBetChanged(newValue);
            }
        }

        void OnLoading(IJSonObject jsonObject)
        {
            if (Progress != null)
            {
                // The loading percentage is read as a float; it is passed on unchanged without
                // rescaling.
                float percentage = jsonObject["percentage"].SingleValue;

                Progress(percentage);
            }
        }

        /// <summary>
        /// A single native Loaded event serves both initial loads and restarts; IsRestarting, set
        /// by AttemptRestart, decides which handler runs.
        /// </summary>
        void OnLoaded(IJSonObject jsonObject)
        {
            if (IsRestarting)
            {
                OnRestartComplete(jsonObject);
                return;
            }

            OnLoadComplete(jsonObject);
        }

        /// <summary>
        /// IsRestarting is cleared first. The success flag is only read, and a failure only
        /// reported as RestartGameError, when RestartEnded has subscribers.
        /// </summary>
        void OnRestartComplete(IJSonObject jsonObject)
        {
            IsRestarting = false;

            if (RestartEnded != null)
            {
                bool success = jsonObject["success"].BooleanValue;

                if (success)
                {
                    RestartEnded();
                }
                else
                {
                    Error(GdkError.RestartGameError);
                }
            }
        }

        /// <summary>
        /// Outside recovery, the persisted load-attempt counter is reset whatever the success flag
        /// says. The Loaded event or LoadingError is raised only when Loaded has subscribers.
        /// </summary>
        void OnLoadComplete(IJSonObject jsonObject)
        {
            // Reset the retry count for the recovery process
            if (!IsRecovering)
            {
                WorkaroundClearLoadAttempts();
            }

            if (Loaded != null)
            {
                bool success = jsonObject["success"].BooleanValue;

                if (success)
                {
                    Loaded();
                }
                else
                {
                    Error(GdkError.LoadingError);
                }
            }
        }

        void OnGameDestroyed(IJSonObject obj)
        {
            if (Destroyed != null)
                Destroyed();
        }

        /// <summary>
        /// Stores the status as CurrentRecoveryStatus. It synthesises an Entered event for failures
        /// that arrive before recovery began, updates the recovery and play state, and resets the
        /// load counter unless recovery is only entering or unloading. The native status is
        /// published last.
        /// </summary>
        void OnRecoveryStatus(IJSonObject jsonObject)
        {
            int status = jsonObject["status"].Int32Value;
            CurrentRecoveryStatus = (RecoveryStatus)status;
            string data = jsonObject["data"].StringValue;
            int flags = jsonObject["flags"].Int32Value;

            if (CurrentRecoveryStatus == RecoveryStatus.Entered)
                IsRecovering = true;

            // This check runs before the switch below, so it still sees IsRecovering as it was
            // before this status changed it.
            if (HasRecoveryFailedWithoutStarting(status))
            {
                WorkaroundRecoveryFailureWithoutStart(data, flags);
            }

            switch (CurrentRecoveryStatus)
            {
                case RecoveryStatus.Entered:
                    IsRecovering = true;
                    break;
                case RecoveryStatus.Complete:
                    // A Complete status after an earlier failure neither starts play nor
                    // acknowledges the recovery point.
                    if (!_hasFailedRecovery)
                    {
                        TriggerPlayStarted();
                        RecoverySaved();
                    }
                    break;
                case RecoveryStatus.RecoveryPoint:
                    RecoverySaved();
                    break;
                default:
                    IsRecovering = false;
                    _hasFailedRecovery = true;
                    break;
            }

            // Assume a successful recovery completed without error an so reset the retry count
            if (CurrentRecoveryStatus != RecoveryStatus.Entered && CurrentRecoveryStatus != RecoveryStatus.Unloaded)
            {
                WorkaroundClearLoadAttempts();
            }

            if (RecoveryStatusChanged != null)
            {
                RecoveryStatusPayload payload = new RecoveryStatusPayload(CurrentRecoveryStatus, data, flags);

                RecoveryStatusChanged(payload);
            }
        }

        /// <summary>
        /// The payload is parsed only when RoundEnded has subscribers; this handler changes no
        /// state.
        /// </summary>
        void OnRoundEnded(IJSonObject jsonObject)
        {
            if (RoundEnded != null)
            {
                long wager = jsonObject["wager"].Int64Value;
                long win = jsonObject["win"].Int64Value;
                long token = jsonObject["token"].Int64Value;
                string sessionId = jsonObject["session_id"].StringValue;
                string signature = jsonObject["signature"].StringValue;
                RoundEndedPayload payload = new RoundEndedPayload(wager, win, token, sessionId, signature);
               
                RoundEnded(payload);
            }
        }

        void OnPlayStarted(IJSonObject jsonObject)
        {
            if (PlayStarted != null)
                TriggerPlayStarted();
        }

        /// <summary>
        /// Converts the native one-based level to zero-based, so native level 1 becomes 0. bonus
        /// defaults to 0 and multiplier to null when absent.
        /// </summary>
        void OnTriggerJackpotWin(IJSonObject jsonObject)
        {
            if (JackpotTriggered != null)
            {
                int level = jsonObject["level"].Int32Value;
                long wager = jsonObject["wager"].Int64Value;
                long token = jsonObject["token"].Int64Value;
                string sessionId = jsonObject["session_id"].StringValue;
                string signature = jsonObject["signature"].StringValue;
                long bonus = jsonObject.Contains("bonus") ? jsonObject["bonus"].Int64Value : 0;
                int? multiplier = jsonObject.Contains("multiplier") ? jsonObject["multiplier"].Int32Value : (int?)null;
                JackpotTriggeredPayload payload = new JackpotTriggeredPayload(level - 1, wager, token, sessionId, signature, bonus, multiplier);

                JackpotTriggered(payload);
            }
        }

        void OnCollectJackpotWin(IJSonObject jsonObject)
        {
            if (JackpotReadyForCollection != null)
            {
                // The win identifier is read from the "winID" key, which differs in casing from
                // the other keys.
                int winId = jsonObject["winID"].Int32Value;
                long token = jsonObject["token"].Int64Value;
                string sessionId = jsonObject["session_id"].StringValue;
                string signature = jsonObject["signature"].StringValue;
                JackpotReadyForCollectionPayload payload = new JackpotReadyForCollectionPayload(winId, token, sessionId, signature);

                JackpotReadyForCollection(payload);
            }
        }

        /// <summary>
        /// Flips the flag through the setter. When the game is running, the setter also sends
        /// notifyAutoPlay back to native code and starts a spin if autospin was turned on.
        /// </summary>
        void OnAutoPlayToggled(IJSonObject obj)
        {
            IsAutospinning = !IsAutospinning;
        }

        /// <summary>
        /// Autospin is switched off before subscribers are told, so no further automatic spin is
        /// issued. A play in progress is ended on the next frame.
        /// </summary>
        void OnBalanceInsufficient(IJSonObject jsonObject)
        {
            if (IsAutospinning)
                IsAutospinning = false;

            if (BalanceInsufficient != null)
            {
                long balance = jsonObject["balance"].Int64Value;
                long stake = jsonObject["stake"].Int64Value;

                BalanceInsufficient(new BalanceInsufficientPayload(balance, stake));
            }

            if (IsPlaying)
            {
                GdkScheduler.AfterFrame(TriggerPlayEnded);
            }
        }

        /// <summary>
        /// Starting a feature always stops autospin, which the setter also reports to native code.
        /// </summary>
        void OnFeatureStarted(IJSonObject jsonObject)
        {
            if (IsAutospinning)
                IsAutospinning = false;
        }

        /// <summary>
        /// Non-fatal errors are ignored. A fatal one destroys the game, logs the raw error object
        /// and raises InternalGdkError.
        /// </summary>
        void OnError(IJSonObject jsonObject)
        {
            if (jsonObject["fatal"].BooleanValue)
            {
                Destroy();
                IsRunning = false;
                LogInfo("Unknown Gdk Error: " + jsonObject);
                Error(GdkError.InternalGdkError);
            }
        }

        /// <summary>
        /// Every message is prefixed with "GDK: " and is dropped when Log has no subscribers.
        /// </summary>
        public void LogInfo(string message)
        {
            if (Log != null)
                Log("GDK: " + message);
        }

        #endregion

        #region Workaround

        void WorkaroundRecoveryFailureWithoutStart(string data, int flags)
        {
            // GDK doesn't emit recovery complete in some cases in 1.2.x, so we emit this event as a workaround at the desired time
            if (RecoveryStatusChanged != null)
            {
                // The synthetic Entered status carries the failing status's data and flags and is
                // raised before OnRecoveryStatus publishes the real status.
                var payload = new RecoveryStatusPayload(RecoveryStatus.Entered, data, flags);

                RecoveryStatusChanged(payload);
            }
        }

        /// <summary>
        /// True only for a negative status while no recovery is in progress; for example, status -1
        /// with IsRecovering false.
        /// </summary>
        bool HasRecoveryFailedWithoutStarting(int status)
        {
            return !IsRecovering && status < 0;
        }

        /// <summary>
        /// The counter key joins the game name and player id. Each Create either increments the
        /// counter or, once it has passed the limit, raises Entered followed by
        /// CorruptedRecoveryBlob, but only if RecoveryStatusChanged has subscribers.
        /// </summary>
        void WorkaroundCorruptedRecoveryCrash()
        {
            // A crash during a spin can corrupt the saved recovery data, so after too many load attempts the recovery is reported as corrupted
            string uniqueGameId = _initialConfiguration.Name + _initialConfiguration.SessionConfiguration.PlayerId;

            if (RecoveryHasExceededMaximumAttempts(uniqueGameId))
            {
                if (RecoveryStatusChanged != null)
                {
                    var payload = new RecoveryStatusPayload(RecoveryStatus.Entered, string.Empty, 0);

                    RecoveryStatusChanged(payload);

                    payload = new RecoveryStatusPayload(RecoveryStatus.CorruptedRecoveryBlob, string.Empty, 0);

                    RecoveryStatusChanged(payload);
                }
            }

        }

        /// <summary>
        /// Compares first and increments only when within the limit. With RecoveryRetries 3, stored
        /// counts 0 to 3 are bumped to 1 to 4, and a count of 4 returns true without further
        /// change, so the fifth Create since the last reset reports corruption.
        /// </summary>
        bool RecoveryHasExceededMaximumAttempts(string uniqueGameId)
        {
            if (LoadAttempts(uniqueGameId) > _initialConfiguration.SessionConfiguration.RecoveryRetries)
            {
                return true;
            }

            IncrementLoadAttempts(uniqueGameId);

            return false;
        }

        /// <summary>
        /// A missing key counts as zero attempts.
        /// </summary>
        int LoadAttempts(string uniqueGameId)
        {
            string key = "recovery" + uniqueGameId;

            if (PlayerPrefs.HasKey(key))
            {
                return PlayerPrefs.GetInt(key);
            }

            return 0;
        }

        /// <summary>
        /// Starts a missing key at 1. Saving immediately writes the count to disk, so it survives a
        /// crash that follows during the spin.
        /// </summary>
        void IncrementLoadAttempts(string uniqueGameId)
        {
            string key = "recovery" + uniqueGameId;

            if (PlayerPrefs.HasKey(key))
            {
                int incrementValue = PlayerPrefs.GetInt(key);

                PlayerPrefs.SetInt(key, incrementValue + 1);
            } 
            else
            {
                PlayerPrefs.SetInt(key, 1);
            }

            PlayerPrefs.Save();
        }

        void WorkaroundClearLoadAttempts()
        {
            string uniqueGameId = _initialConfiguration.Name + _initialConfiguration.SessionConfiguration.PlayerId;
            ClearLoadAttempts(uniqueGameId);
        }

        /// <summary>
        /// The counter is reset by writing zero rather than deleting the key, and saved at once.
        /// </summary>
        void ClearLoadAttempts(string uniqueGameId)
        {
            string key = "recovery" + uniqueGameId;

            PlayerPrefs.SetInt(key, 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Look for any games that are known to have a broken restore, and apply workaround if so
        /// </summary>
        void WorkaroundBrokenGameRecovery()
        {
            var gameList = new List<string>();

            foreach (var gameName in gameList)
            {
                if (_initialConfiguration.Name == gameName)
                {
                    // remove the sessionConfiguration's blob, and set the WasBrokenRestore flag (to prevent retrying this game)
                    var sessionConfiguration = _initialConfiguration.SessionConfiguration;

                    var playerId = sessionConfiguration.PlayerId;
                    var balance = sessionConfiguration.Balance;
                    var sessionId = sessionConfiguration.SessionId;
                    var roundToken = sessionConfiguration.RoundToken;
                    bool wasBrokenRestore = true;
                    int recoveryRetries = 0;

                    _initialConfiguration.UpdateProperty(new GdkSessionConfiguration(playerId, balance, sessionId, roundToken, wasBrokenRestore, recoveryRetries));
                    break;
                }
            }
        }

        #endregion
    }
}
