/*
 * Lightning state: an amount, a spin-to-win increase and a nullable tier id.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightning
    {
        long Amount { get; }

        /// <summary>
        /// Reading this member raises compiler warning CS0618, since it is marked Obsolete without
        /// the error flag.
        /// </summary>
        [Obsolete("Support for spin_to_win field has been dropped")]
        float SpinToWinPercent { get; }

        long SpinToWinIncrease { get; }

        int? TierId { get; }
    }
}
