/*
 * Holds the balance both as the server reports it and as displayed, with calls to resync, raise or
 * lower the displayed value. Catalog loading, purchases and payment resumption are wrapped as
 * promises. Two debug calls act on verification and pending purchases.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.Framework.Audio;

namespace SelneTia.Framework.Mvp.Models
{
    public interface IWalletModel : IModel
    {
        BindableProperty<long> ServerBalance { get; }
        BindableProperty<long> DisplayBalance { get; }
        IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get; }
        bool IsInitializing { get; }

        void SynchronizeDisplayBalance();
        void DecrementDisplayBalance(long amount);
        void IncrementDisplayBalance(long amount);

        IPromise Initialize();
        IPromise ReloadCatalog();
        IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null);

        IPromise<IPaymentTransaction> Purchase(IStoreProduct product);
        IPromise<IPaymentTransaction> Purchase(IProduct product, ICatalog catalog, string offerId = null);

        IPromise<IResumeResult> Resume();

        bool IsResumptionRequired();
        IStoreCatalog GetCatalog();
        IUpsaleWheelMultiplier GetUpsaleWheelMultiplierById(string upMultiplierId);

        IPromise<IPaymentTransaction> Purchase(string productId);
        void DebugTogglePreventVerification();
        void DebugForceClosePending();
    }
}
