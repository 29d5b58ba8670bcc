/*
 * A coin reward prize for a vault, adding an id, a minimum per-minute increment, a maximum balance
 * and a received time.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IVaultRewardPrizeValue: ICoinRewardPrizeValue
    {
        int Id { get; }
        
        long IncrementPerMinuteMin { get; }
        
        long MaxBalance { get; }

        DateTime ReceivedAt { get; }
    }
}
