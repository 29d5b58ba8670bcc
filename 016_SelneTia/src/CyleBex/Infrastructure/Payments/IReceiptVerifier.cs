/*
 * Checks store transactions. VerifyTransaction yields one IPaymentTransaction, while
 * VerifyResumedTransaction yields a sequence for one resumed transaction. metadata is optional in
 * both.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public interface IReceiptVerifier
    {
        IPromise<IPaymentTransaction> VerifyTransaction(IAppStoreTransaction transaction, IProductMetadata metadata = null);
        IPromise<IEnumerable<IPaymentTransaction>> VerifyResumedTransaction(IAppStoreTransaction transaction, IProductMetadata metadata = null);
    }
}
