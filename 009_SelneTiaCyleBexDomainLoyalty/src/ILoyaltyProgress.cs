/*
 * Exposes a read-only view of a user's loyalty standing: level index, points, resolved level,
 * level-up flag and progress fraction.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Loyalty
{
    public interface ILoyaltyProgress
    {
        int LoyaltyLevelPosition { get; }
        long LoyaltyPoints { get; }
        ILoyaltyLevel LoyaltyLevel { get; }
        bool HasLevelledUp { get; }
        float PercentComplete { get; }
    }
}
