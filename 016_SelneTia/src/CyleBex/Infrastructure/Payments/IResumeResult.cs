/*
 * The outcome of a store resume: the delivered payment transactions, a count of closed undelivered
 * receipts, and whether purchases are still pending.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public interface IResumeResult
    {
        IEnumerable<IPaymentTransaction> DeliveredReceipts { get; }
        int NumberOfClosedUndeliveredReceipts { get; }
        bool ArePurchasesPending { get; }
    }
}
