/*
 * One payment: amount and currency, sandbox flag, transaction, product and multiplier ids, the
 * TransactionWas flag, amount in cents and its awards. Amount and AmountInCents are both floats
 * held as separate values.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IPaymentTransaction
    {
        float Amount { get; }

        string Currency { get; }

        bool Sandbox { get; }

        string TransactionId { get; }

        string ProductId { get; }

        bool TransactionWas { get; }

        string MultiplierId { get; }

        float AmountInCents { get; }

        IEnumerable<IAward> Awards { get; }
    }
}
