/*
 * Pairs one jackpot tier definition with its status; both are set at construction and cannot be
 * changed afterward.
 */
namespace SelneTia.CyleBex.Domain.Jackpots.Impl
{
    internal class JackpotTierTuple : IJackpotTierTuple
    {
        public JackpotTierTuple(DataContracts.IJackpotTier tier, DataContracts.IJackpotTierStatus status)
        {
            Tier = tier;
            Status = status;
        }

        public DataContracts.IJackpotTier Tier { get; private set; }

        public DataContracts.IJackpotTierStatus Status { get; private set; }
    }
}
