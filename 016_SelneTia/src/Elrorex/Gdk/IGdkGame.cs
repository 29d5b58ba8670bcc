/*
 * Declares one running game of the engine as the component drives it. It covers the lifecycle
 * calls from Create to Destroy, the input, balance, sound and jackpot calls, and the events that
 * report loading and each stage of a play. Beyond what IGdkComponent shows, it raises Progress,
 * InformBigWin, Destroyed and GameRulesToggled. It also exposes BetIndex with a setter and takes
 * touches through two parallel sets of calls.
 */
using System;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Payload;

namespace Elrorex.Gdk
{
    /// <summary>
    /// One running game of the engine: the calls GdkComponent passes on and the events it re-raises.
    /// </summary>
    public interface IGdkGame
    {
        /// <summary>
        /// Progress carries a float whose range this interface does not fix; Loaded is a separate
        /// event with no payload.
        /// </summary>
        event Action<float> Progress;
        event Action Loaded;
        event Action<RecoveryStatusPayload> RecoveryStatusChanged;
        event Action<long> CurrentBetChanged;
        event Action PlayStarted;
        event Action<RoundStartedPayload> RoundStarted;
        event Action InformBigWin;
        event Action FeatureStarted;
        event Action<JackpotTriggeredPayload> JackpotTriggered;
        event Action<JackpotReadyForCollectionPayload> JackpotReadyForCollection;
        event Action FeatureEnded;
        event Action<RoundEndedPayload> RoundEnded;
        event Action RoundPresented;
        event Action PlayEnded;
        event Action<BalanceInsufficientPayload> BalanceInsufficient;
        event Action Destroyed;
        event Action<GdkError> Error;
        event Action RestartStarted;
        event Action RestartEnded;
        event Action<string> Log;
        event Action<bool> GameRulesToggled;

        bool IsRunning { get; }
        bool IsRestarting { get; }
        bool IsRecovering { get; }
        bool IsPlaying { get; }
        bool IsAutospinning { get; set; }
        /// <summary>
        /// BetIndex can be set directly here, besides the IncrementBet, DecrementBet and MaxBet
        /// calls. IGdkComponent exposes only those calls and CurrentBetChanged, which reports a
        /// long rather than an index.
        /// </summary>
        int BetIndex { get; set; }
        RecoveryStatus CurrentRecoveryStatus { get; }
        GdkConfiguration InitialConfiguration { get; }
        bool IsPendingRestart { get; }

        /// <summary>
        /// Create, Restart and RestartAfterSpin all take a full GdkConfiguration. Destroy has a
        /// matching Destroyed event.
        /// </summary>
        void Create(GdkConfiguration configuration);
        void Restart(GdkConfiguration configuration);
        void RestartAfterSpin(GdkConfiguration configuration);
        void Destroy();
        void ClearRecoveryData();
        void Render();
        void Pause(bool isPaused);
        void Spin();
        /// <summary>
        /// Touches come through two parallel sets of start, move and end calls that take the same
        /// GdkTouch: these three and the GameCoordinate set below.
        /// </summary>
        void TouchStart(GdkTouch touch);
        void TouchMove(GdkTouch touch);
        void TouchEnd(GdkTouch touch);
        void SetBalance(long newBalance);
        void SetMuted(bool isMuted);
        /// <summary>
        /// SetEnabled has no read-back property on this interface, unlike IGdkComponent's
        /// IsInputEnabled, which has both a getter and a setter.
        /// </summary>
        void SetEnabled(bool isEnabled);
        void Trigger(int feature);
        void JackpotWinAvailable(int winId, int level, long winAmount);
        void UpdateJackpotLevels(long[] levels);
        void IncrementBet();
        void DecrementBet();
        void MaxBet();
        void SetVolume(float volume);
        void SetOptionalAssetsAvailable(bool isAvailable);
        void GameCoordinateTouchStart(GdkTouch touch);
        void GameCoordinateTouchMove(GdkTouch touch);
        void GameCoordinateTouchEnd(GdkTouch touch);
        /// <summary>
        /// Device type and version come back as plain strings.
        /// </summary>
        string GetDeviceType();
        string GetDeviceVersion();
    }
}
