/*
 * Declares a per-game view of jackpot data: flags that describe the game's jackpot setup, queries
 * that filter its tiers by type or bet, and scaling multipliers. Tier queries return
 * IJackpotTierDecorator items, and two events let listeners react when tiers change or the jackpot
 * is removed.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
    public interface IJackpotGameDecorator
    {
        event Action TiersChanged;

        event Action JackpotRemoved;

        int GameId { get; }

        bool IsValid { get; }

        bool HasTiers { get; }

        bool IsLinked { get; }

        bool IsScalable { get; }

        void ChangeTiers();

        bool HasJackpotsOfType(JackpotTemplateType type);

        bool HasJackpotLinksOfType(LinkType type);

        bool HasJackpotDisplaysOfType(JackpotDisplayType type);

        bool HasLightningLink();

        bool HasQualifyingJackpots(long totalBetAmount);

        /// <summary>
        /// Bet parameters default to long.MaxValue, so leaving out a bet passes the largest
        /// possible total bet.
        /// </summary>
        IJackpotTierDecorator GetSingleTierJackpot(long totalBet = long.MaxValue);

        IEnumerable<IJackpotTierDecorator> GetInGameProgressiveTiers(long totalBet = long.MaxValue);

        IEnumerable<IJackpotTierDecorator> GetMultiLevelProgressiveTiers(long totalBet = long.MaxValue);

        IList<IJackpotTierDecorator> GetAllTiers(long totalBet = long.MaxValue);

        int GetQualifyingTiersCount(long totalBet = long.MaxValue);

        long GetScalableMultiplier(long lineBet);

        long GetHighestScalableMultiplier();

        bool DoesTierWithNameQualify(string tierName, long betlevel);
    }
}
