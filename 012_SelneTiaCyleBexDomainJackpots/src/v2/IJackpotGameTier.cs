using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Jackpots.v2
{
    public interface IJackpotGameTier
    {
        /// <summary>
        /// If the jackpot is not in a valid state to verify against then this will be false.
        /// </summary>
        bool HasValidStatus { get; }
        /// <summary>
        /// StartingFund is distinct from CurrentValue, which seeds only the current win.
        /// </summary>
        long StartingFund { get; }

        /// <summary>
        /// This is the seed for the current win.
        /// </summary>
        long CurrentValue { get; }

        JackpotTemplateType Type { get; }
        /// <summary>
        /// Hash is what the client sends so the server can verify this tier.
        /// </summary>
        string Hash { get; }
        bool IsLinked { get; }
        /// <summary>
        /// Defaulting totalBet to long.MaxValue asks for the top-up at an unlimited bet.
        /// </summary>
        long GetTopupForBet(long totalBet = long.MaxValue);

        bool IsLightningLink { get; }
        int Position { get; }

        string Name { get; }
    }
}
