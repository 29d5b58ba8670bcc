/*
 * Declares what callers see of the component that fronts a running game: the lifecycle and round
 * events, the state flags, and the commands that create, restart, pause, feed balance and jackpot
 * values to, and destroy the game. Most members match IGdkGame by name and signature. This
 * interface leaves out the game's Progress, InformBigWin, Destroyed and GameRulesToggled events
 * and its touch, volume and device calls. It adds canvas sizing, jackpot reset and update, logging
 * switches, input enabling and an overload of DestroyGame that takes an immediate flag.
 */
using System;
using Elrorex.Gdk.Canvas;
using Elrorex.Gdk.Configuration;
using Elrorex.Gdk.Payload;
using UnityEngine;

namespace Elrorex.Gdk
{
    /// <summary>
    /// What the models and debug tools use of GdkComponent.
    /// </summary>
    public interface IGdkComponent
    {
        event Action Loaded;
        event Action<RecoveryStatusPayload> RecoveryStatusChanged;
        event Action<long> CurrentBetChanged;
        event Action PlayStarted;
        event Action<RoundStartedPayload> RoundStarted;
        event Action FeatureStarted;
        event Action<JackpotTriggeredPayload> JackpotTriggered;
        event Action<JackpotReadyForCollectionPayload> JackpotReadyForCollection;
        event Action FeatureEnded;
        event Action<RoundEndedPayload> RoundEnded;
        event Action RoundPresented;
        event Action PlayEnded;
        event Action<BalanceInsufficientPayload> BalanceInsufficient;
        event Action<GdkError> Error;
        event Action RestartStarted;
        event Action RestartEnded;
        event Action<string> Log;

        bool IsRunning { get; }
        bool IsRestarting { get; }
        bool IsRecovering { get; }
        bool IsPlaying { get; }
        /// <summary>
        /// IsAutospinning and IsInputEnabled are the only flags callers may set; the rest are
        /// read-only.
        /// </summary>
        bool IsAutospinning { get; set; }
        bool IsInputEnabled { get; set; }
        RecoveryStatus CurrentRecoveryStatus { get; }
        GdkConfiguration InitialConfiguration { get; }
        bool IsPendingRestart { get; }

        void Render();
        void CreateGame(GdkConfiguration configuration);
        void ClearRecoveryData();
        void Pause(bool isPaused);
        void RestartGame(GdkConfiguration configuration);
        void RestartGameAfterSpin(GdkConfiguration configuration);
        void SetBalance(long newBalance);
        void SetMuted(bool isMuted);
        /// <summary>
        /// Takes the display size, orientation and platform and returns a Rect, the same type
        /// GdkConfiguration holds as its Canvas.
        /// </summary>
        Rect GetGameCanvas(int displayX, int displayY, bool portrait, SupportedPlatform platform);
        void JackpotWinAvailable(int winId, int level, long winAmount);
        void UpdateJackpotLevels(long[] levels);
        /// <summary>
        /// ResetJackpots takes both current and target values, while UpdateJackpots below takes
        /// only target values.
        /// </summary>
        void ResetJackpots(long[] currentValues, long[] targetValues);
        void UpdateJackpots(long[] targetValues);
        void DestroyGame();
        /// <summary>
        /// Pairs with the parameterless DestroyGame above, which takes no immediate flag.
        /// </summary>
        void DestroyGame(bool immediate);
        void EnableLogging();
        void DisableLogging();
        void Trigger(int feature);
        void Spin();
        void IncrementBet();
        void DecrementBet();
        void MaxBet();
    }
}
