using System;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Coin bet option, shown only within its AvailableFrom and AvailableTo range.
    /// </summary>
    public interface ICoinDenomination
    {
        int Amount { get; }

        int AvailableFrom { get; }

        int AvailableTo { get; }

        bool IsVisble { get; }

        /// <summary> Gets game's bet multiplier.</summary>
        /// <value>Multiplier of slot cycle's win.</value>
	    Nullable<float> BetMultiplier { get; }

        /// <summary>
        /// Null when this denomination has no bet-up position.
        /// </summary>
        Nullable<int> BetUpIndex { get; }
    }
}
