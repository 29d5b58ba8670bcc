/*
 * Errorable reply listing consumed payments, with the player and a display ad.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IPaymentsConsumedData : IErrorableData
    {
        IPlayer User { get; }

        IEnumerable<IPaymentTransaction> Payments { get; }

        IDisplayAd DisplayAd { get; }
    }
}
