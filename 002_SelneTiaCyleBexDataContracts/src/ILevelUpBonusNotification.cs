/*
 * Level-up notification for an account: level, reward, bets per line, collected flag and Mode,
 * with Timestamp held as a string, not a DateTime.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILevelUpBonusNotification
    {
        string Timestamp { get; }

        string PlatformAccountId { get; }

        int Level { get; }

        int Reward { get; }

        IEnumerable<IBetsPerLine> BetsPerLine { get; }

        bool IsCollected { get; }

        NotificationMode Mode { get; }
    }
}
