/*
 * Who won a reward bonus, which bonus type it was, and the coin prizes won.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardBonusWinInfo
    {
        BonusType Type { get; }
        
        IRewardBonusWinningUser User { get; }

        IEnumerable<ICoinRewardPrizeValue> Prizes { get; }
    }
}
