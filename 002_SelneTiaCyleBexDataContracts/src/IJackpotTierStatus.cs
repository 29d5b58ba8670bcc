/*
 * State of one jackpot tier: position, starting fund, value, a qualified flag and the tier name.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotTierStatus
    {
        int Position { get; }

        long StartingFund { get; }

        long Value { get; }

        bool IsQualified { get; }

        string TierName { get; }
    }
}
