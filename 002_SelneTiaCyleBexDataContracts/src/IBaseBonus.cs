/*
 * Declares the read-only shape of a bonus and of a bonus with timing data; BaseBonus fills the
 * plain bonus from JSON and derives Type from TypeString.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.DataContracts
{
    #region Interface definitions

    public interface IBaseBonus
    {
        int Id { get; }
        string TypeString { get; }
        /// <summary>
        /// In BaseBonus, type strings it does not recognise map to BonusType.UnknownBonus.
        /// </summary>
        BonusType Type { get; }
        long Amount { get; }
        string DisplayName { get; }
        IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get; }
        bool IsCollected { get; }
        string NotificationText { get; }
        string NotificationProfile { get; }
        string NotificationTitle { get; }
        string NotificationRef { get; }
    }

    public interface IBaseScheduledBonus : IBaseBonus
    {
        int? TimeLeft { get; }
        DateTime ReceivedAt { get; }
        DateTime ExpirationDate { get; }
        bool HasExpired { get; }

        TimeSpan TimeRemaining { get; }
    }

    #endregion
}
