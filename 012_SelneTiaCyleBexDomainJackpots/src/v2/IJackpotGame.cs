/*
 * Declares the jackpot queries a game offers: tier lookups that take a bet, flags for which
 * jackpot kinds it carries, its id, and an event for jackpot removal.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Jackpots.v2
{
    public interface IJackpotGame
    {
        event Action JackpotRemoved;

        /// <summary>
        /// Leaving totalBet out passes long.MaxValue, the largest value a long can hold; the two
        /// lookups below use the same default.
        /// </summary>
        ICollection<IJackpotGameTier> GetInGameProgressiveTiers(
            long totalBet = long.MaxValue);
        IJackpotGameTier GetSingleTierJackpot(long totalBet = long.MaxValue);
        ICollection<IJackpotGameTier> GetMultiLevelProgressiveTiers(
            long totalBet = long.MaxValue);

        bool HasInGameProgressives { get; }
        bool HasBoltOnJackpots { get; }

        bool IsLightningLinkGame { get; }
        bool IsSapOnlyGame { get; }

        int GameId { get; }

        bool HasQualifyingJackpots(long betLevel);
        bool HasJackpotsOfType(JackpotTemplateType type);

        bool HasTemplate(int templateId);

        ICollection<IJackpotGameTier> GetAllTiers();
    }
}
