/*
 * Trading state as two Int64 values, a duplicate balance and a time until the next trade.
 */
using System;

namespace SelneTia.CyleBex.Collectables.Model
{
    public interface ITradingStatus
    {
        Int64 DuplicateBalance { get; }
        
        Int64 TimeUntilNextTrade { get; }
        
        
    }
}
