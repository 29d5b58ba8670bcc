/*
 * Push telling an account which season was unlocked and which is active, stamped with a DateTime.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ISeasonUnlockedPush
    {
        System.DateTime Timestamp { get; }

        string PlatformAccountId { get; }

        int UnlockedSeasonId { get; }

        int ActiveSeasonId { get; }
    }
}
