using Elrorex.Gdk;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Gdk
{
    /// <summary>
    /// Contract for the model that drives one game through loading, play, restart and recovery.
    /// Listeners follow it through the events below rather than by polling.
    /// </summary>
    public interface IGdkModel : IModel
    {
        /// <summary>
        /// Every change of this value is also raised through LoadingStatusChanged.
        /// </summary>
        LoadingStatus CurrentLoadingStatus { get; }

        /// <summary>
        /// This model waits until FGM is available, to subscribe to the EGM.
        /// </summary>
        bool IsWaitingForLobby { get; }

        /// <summary>
        /// Determine whether the user is autospinning or not
        /// </summary>
        bool IsAutospinning { get; }

        /// <summary>
        /// Event triggered when a game begins playing.
        /// </summary>
        event System.Action PlayStarted;

        /// <summary>
        /// Event triggered when a game stops playing.
        /// </summary>
        event System.Action PlayEnded;

        /// <summary>
        /// Event triggered when this model is waiting for the lobby to be available
        /// </summary>
        event System.Action WaitingForLobby;

        /// <summary>
        /// PlayStarted and PlayEnded mark the span in which a game is playing.
        /// </summary>
        bool IsPlaying { get; }

        bool IsRestarting { get; }

        /// <summary>
        /// Toggled only by DisableInput and EnableInput, separately from game commands.
        /// </summary>
        bool IsInputEnabled { get; }

        event System.Action BalanceInsufficient;

        event System.Action<RecoveryStatus> RecoveryStatusChanged;

        event System.Action<LoadingStatus> LoadingStatusChanged;

        event System.Action RestartStarted;

        event System.Action RestartEnded;

        event System.Action<GdkError> Error;

        /// <summary>
        /// Every change of this value is also raised through RecoveryStatusChanged.
        /// </summary>
        RecoveryStatus CurrentRecoveryStatus { get; }

        // the TotalWinAmount from Gdk.Game object
        long CurrentGameWin { get; }

        BindableProperty<bool> IsDebugEnabled { get; }

        BindableProperty<bool> IsAdvancedDebugEnabled { get; }

        void StopWaitingForLobby();

        void StopAutospins();

        void RestartGameAfterSpin();

        // Disable input events from EGM, independently from Gdk commands - ie. health check failure
        void DisableInput();

        void EnableInput();

        /// <summary>
        /// Controls when we want to start the game.
        /// </summary>
		[System.Obsolete("use IGameModel.SetCurrentGame(game, denomination) & IGdkModel.StartGame() instead")]
        IPromise StartGame(IGameConfiguration game, ICoinDenomination denomination);

        /// <summary>
        /// Controls when we want to start the game.
        /// </summary>
        IPromise StartGame();
        /// <summary>
        /// Controls when we want to create the game.
        /// </summary>
        void CreateGame();

        /// <summary>
        /// Controls when we want to end the game.
        /// </summary>
        void EndGame();

        void EnableInGameDebugger();

        void DisableInGameDebugger();

        void EnableAdvancedInGameDebugger();

        void DisableAdvancedInGameDebugger();
    }

    public enum LoadingError
    {
        SelectGameFailed,
        GameNotConfiguredCorrectly,
        ProviderNotConfiguredCorrectly,
    }

    /// <summary>
    /// RecoveryEntered is a loading outcome alongside Complete. Anything listening to
    /// LoadingStatusChanged must handle it as well as the normal finish.
    /// </summary>
    public enum LoadingStatus
    {
        Started,
        Complete,
        RecoveryEntered
    }

    /// <summary>
    /// Steps of a bet round in the listed order. Each Doing value is paired with the Complete value
    /// that follows it.
    /// </summary>
    public enum ServerState
    {
        DoingPlaceBet,
        PlaceBetComplete,
        DoingTriggerJackpot,
        TriggerJackpotComplete,
        DoingCollectJackpot,
        CollectJackpotComplete,
        DoingSettleBet,
        SettleBetComplete
    }

}
