/*
 * Errorable reply after a payment is created: the player, the transaction and the upsale wheel
 * multipliers.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IPaymentCreatedData : IErrorableData
    {
        IPlayer User { get; }

        IPaymentTransaction Payment { get; }

        IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get; }
    }
}
