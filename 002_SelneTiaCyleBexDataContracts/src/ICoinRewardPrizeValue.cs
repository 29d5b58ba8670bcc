/*
 * A coin prize with a base value and a multiplied value as longs, a prize type and a flag for the
 * win popup.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ICoinRewardPrizeValue
    {
        long Value { get; }
        long MultipliedValue { get; }
        RewardPrizeType Type { get; }
        bool ShowWinPopup { get; }
    }
}
