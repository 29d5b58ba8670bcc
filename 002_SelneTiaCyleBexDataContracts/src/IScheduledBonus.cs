/*
 * Adds timing to IBonus: a nullable time left, a received date and an expiration date.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IScheduledBonus : IBonus
    {
        int? TimeLeft { get; }
        DateTime ReceivedAt { get; }
        DateTime ExpirationDate { get;}
    }
}
