/*
 * Duplicate-point balance and next allowed trade time, with an event on change.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    using System;

    public interface ITradingStatus
    {
        event Action Updated;

        long DuplicateBalance { get; }
        DateTime NextTradeTime { get; }
    }
}
