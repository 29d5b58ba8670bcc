/*
 * Jackpots model contract built on the framework's Impl IJackpotsModel, which the alias at the
 * using selects explicitly. It raises events when the user's wins update and when a game's jackpot
 * is disabled. It looks up a game's jackpot decorator through an out parameter and exposes
 * bindable state for single-tier scaling and for whether the current bet qualifies. It also
 * accepts a fake win push built from a win notification.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Jackpots;
using IJackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.IJackpotsModel;
using System;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.JalraTo.Mvp.Models.Jackpots
{
    public interface ICashmanJackpotsModel : IJackpotsModel
    {
        event Action<IJackpotWinCollection> UserWinsUpdated;

        /// <summary>
        /// Raised with the game id when the server removes a game's jackpot.
        /// </summary>
        event Action<int> JackpotDisabled;

        /// <summary>
        /// Returns whether the game has a jackpot, with the decorator passed out through
        /// jackpotGame.
        /// </summary>
        bool HasJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpotGame);
        
        BindableProperty<long> SingleTierJackpotScaleFactor { get; }

        BindableProperty<bool> IsSingleTierJackpotScalable { get; }

        BindableProperty<bool> IsQualifyingJackpotBet { get; }
        void FakeJackpotWinPush(IWinInfoNotification winInfoNotification);
    }
}
