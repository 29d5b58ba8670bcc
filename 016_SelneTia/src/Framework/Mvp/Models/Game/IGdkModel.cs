/*
 * Contract for the model that drives the Gdk slot runtime. StartGame takes an IGameSession, and
 * the model exposes that session's game, configuration, token and bet. Events report the round
 * lifecycle: play, features, restart, waiting for the lobby, insufficient balance and errors.
 * Loading progress and scene state are bindable properties, and each of the three debugger levels
 * has its own bindable flag and its own enable and disable methods.
 */
using System;
using Elrorex.Gdk;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Mvp.Models.Game
{
    public interface IGdkModel : IModel
    {
        BindableProperty<LoadingStatus> CurrentLoadingStatus { get; }
        MutableBindableProperty<bool> SceneLoaded { get; }

        event Action<IBetConfiguration> CurrentBetChanged;
        event Action PlayStarted;
        event Action RestartStarted;
        event Action FeatureStarted;
        event Action FeatureEnded;
        event Action PlayEnded;
        event Action WaitingForLobby;
        event Action BalanceInsufficient;
        event Action<GdkError> Error;
        /// <summary>
        /// Because the values are sorted ascending, the last element holds the biggest jackpot.
        /// </summary>
        event Action<
        long[]> JackpotValuesChanged; // Sorted from smallest jackpot value to biggest jackpot value.
        bool IsWaitingForLobby { get; }
        bool IsAutospinning { get; }
        bool IsPlaying { get; }
        long CurrentGameWin { get; }
        long CurrentJackpotWin { get; }

        bool IsPendingRestart { get; }

        BindableProperty<bool> IsDebugEnabled { get; }
        BindableProperty<bool> IsAdvancedDebugEnabled { get; }
        BindableProperty<bool> IsJackpotDebugEnabled { get; }
        bool IsInputEnabled { get; set; }

        IGameSession CurrentSession { get; }
        IGameConfiguration CurrentGame { get; }
        ISelectedGameConfigurationDecorator CurrentConfiguration { get; }
        long CurrentToken { get; }
        IBetConfiguration CurrentBet { get; }

        void StopAutoSpinningAndDisableGDKInput();
        void ReenableGDKInput();
        void StopWaitingForLobby();
        void StopAutospins();
        void SetMuted(bool isMuted);
        SelneTia.CyleBex.Core.Promises.IPromise StartGame(IGameSession session);
        void CreateGame();
        /// <summary>
        /// EndGame and DestroyGame both default to a non-immediate teardown; pass true to ask for
        /// an immediate one.
        /// </summary>
        void EndGame(bool immediate = false);
        void DestroyGame(bool immediate = false);

        void EnableInGameDebugger();
        void DisableInGameDebugger();
        void EnableAdvancedInGameDebugger();
        void DisableAdvancedInGameDebugger();
        void EnableJackpotInGameDebugger();
        void DisableJackpotInGameDebugger();

        event Action RestartCompleted;
        bool IsGameRestarting { get; }
        bool IsRestartGameRequired { get; }

        /// <summary>
        /// RestartGameRequired goes with IsRestartGameRequired, while RestartGame goes with
        /// IsGameRestarting and RestartCompleted.
        /// </summary>
        void RestartGameRequired();
        void RestartGame();
    }
}
