/*
 * Store purchase contract. RequestProducts loads product data for the given ids, BuyProduct
 * returns a promise of the resulting payment transaction, and Resume returns an IResumeResult.
 * Most events carry a string. PaymentRecovered carries a list, and the two resumption events carry
 * three ints.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public interface IAppStore
    {
        event System.Action<string> PaymentDeferred;
        event System.Action<IList<string>> PaymentRecovered;
        event System.Action<string> PaymentComplete;
        event System.Action<string> PaymentCancelled;
        event System.Action<string> PaymentPending;
        event System.Action<string> PaymentFailed;
        event System.Action<string> PaymentStarted;
        event System.Action<int, int, int> ResumptionCompleted;
        event System.Action<int, int, int> ResumptionFailed;

        IPromise<ICollection<IAppStoreProduct>> RequestProducts(ICollection<string> productIds);
        IPromise<SelneTia.CyleBex.DataContracts.IPaymentTransaction> BuyProduct(string productId);
        IPromise<IResumeResult> Resume();

        bool HasPendingPurchases { get; }

        void ForceClosePending();
    }
}
