/*
 * Read-only pairings of a jackpot template with its status, and of one tier with that tier's
 * status.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Jackpots
{
    public interface IJackpot
    {
        IJackpotTemplate Template { get; }
        IJackpotStatus Status { get; }
    }

    public interface IJackpotTierTuple
    {
        IJackpotTier Tier { get; }
        IJackpotTierStatus Status { get; }
    }
}
