using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Jackpots;
using System;
using System.Collections.Generic;
using Elrorex.Gdk.Payload;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
    /// <summary>
    /// Holds jackpot state per game and the pending jackpot wins, grouped by win type.
    /// </summary>
    public interface IJackpotsModel : IModel
    {
        event Action JackpotsUpdated;
        event Action<int> JackpotDisabled;

        BindableProperty<bool> IsQualifyingJackpotBet { get; }

        // Base Update timings. These are opened via MinigameInfo
        float JackpotsLoadDisplayInterval { get; }
        float JackpotsLoadServerInterval { get; }

        // These methods do not perform any dispatches/events, those come from JackpotsManager
        void StartGame(IGameConfiguration game, long totalBet);
        void StopGame();
        void CurrentBetChanged(IGameConfiguration game, long totalBet);

        // These methods return the current GDK upcoming info
        bool HasJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpotGame);
        IJackpotGameDecorator GetJackpotGame(IGameConfiguration game);
        long[] TiersToValues(IJackpot jackpot);

        IPromise Initialize();

        IPromise TriggerInGameJackpotWin(JackpotTriggeredPayload payload);

        ICollection<T> GetJackpotWins<T>() where T : IJackpotWin;

        bool HasJackpotWins<T>() where T : IJackpotWin;

        /// <summary>
        /// Collects the pending wins of type T and removes them from the model. Read
        /// GetJackpotWinsTotal&lt;T&gt; before calling this.
        /// </summary>
        IPromise CollectAndConsumeJackpotWins<T>() where T : IJackpotWin;

        long GetJackpotWinsTotal<T>() where T : IJackpotWin;

        // Only for Fake jackpot data
        void FakeJackpotWinPush(SelneTia.CyleBex.Integration.Jackpots.v2.IWinInfoNotification data);
    }
}
