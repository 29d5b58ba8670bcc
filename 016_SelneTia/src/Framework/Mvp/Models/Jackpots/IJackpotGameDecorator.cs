using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
    /// <summary>
    /// Wraps the jackpot tiers of one game, identified by GameId. TiersChanged and JackpotRemoved
    /// tell views to refresh the tiers or drop the game.
    /// </summary>
    public interface IJackpotGameDecorator
    {
        event Action TiersChanged;

        event Action JackpotRemoved;

        int GameId { get; }

        bool IsValid { get; }

        void ChangeTiers();

        void UpdateTiers(ICollection<IJackpotTierDecorator> tiers);

        bool HasJackpotsOfType(JackpotTemplateType type);

        bool HasLightningLink();

        bool HasQualifyingJackpots(long totalBetAmount);

        /// <summary>
        /// Each getter below defaults totalBet to long.MaxValue, so a call without a bet passes the
        /// largest value a bet can have.
        /// </summary>
        IJackpotTierDecorator GetSingleTierJackpot(long totalBet = long.MaxValue);

        ICollection<IJackpotTierDecorator> GetInGameProgressiveTiers(long totalBet = long.MaxValue);

        ICollection<IJackpotTierDecorator> GetMultiLevelProgressiveTiers(long totalBet = long.MaxValue);

        ICollection<IJackpotTierDecorator> GetAllTiers(long totalBet = long.MaxValue);
    }
}
