using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Infrastructure.Payments;

namespace SelneTia.Framework.Mvp.Models.Wallet
{
    public interface IWalletModel : IModel
    {
        /// <summary>
        /// ServerBalance and DisplayBalance are separate. Display changes are local until
        /// SynchronizeDisplayBalance.
        /// </summary>
        BindableProperty<long> ServerBalance { get; }
        BindableProperty<long> DisplayBalance { get; }

        void SynchronizeDisplayBalance();
        /// <summary>
        /// Amounts are long coin values.
        /// </summary>
        void DecrementDisplayBalance(long amount);
        void IncrementDisplayBalance(long amount);
        
        /// <summary>
        /// Returns a promise, and IsInitializing covers the span until it settles.
        /// </summary>
        IPromise InitializeWallet();

        /// <summary>
        /// Loads catalog, but does NOT save it. Does nothing if the catalog type is Loyalty.
        /// </summary>
        /// <param name="specialProductId">Note that if we do a specialProduct fetch (by passing in the product id),
        /// this catalog will then NOT be identical to the catalog on the server, hence, the reason to call this in,
        /// and throw it away after acting on it (for example, for upsell wheel)</param>
        IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null);

        /// <summary>
        /// Reloads one catalog type or several.
        /// </summary>
        IPromise ReloadCatalog(CatalogType catalogType);
        IPromise ReloadCatalogs(IEnumerable<CatalogType> catalogTypes);

        ICollection<IStoreProduct> GetCatalogProducts(CatalogType catalogType);

        IPromise<IPaymentTransaction> Purchase(IStoreProduct product);

        /// <summary>
        /// Only generalCatalog is required. upsaleCatalog and offerId default to null.
        /// </summary>
        IPromise<IPaymentTransaction> Purchase(IProduct product, ICatalog generalCatalog, ICatalog upsaleCatalog = null, string offerId = null);

        /// <summary>
        /// Call Resume when IsResumptionRequired is true.
        /// </summary>
        IPromise<IResumeResult> Resume();

        bool IsInitializing { get; }
        bool IsResumptionRequired { get; }
        /// <summary>
        /// Settable, so callers record their own resume attempts.
        /// </summary>
        bool ResumptionHasBeenAttemptedRecently { get; set; }
        bool IsPurchasing { get; }

        [System.ObsoleteAttribute("Use the version that also takes a catalogId. This will be removed from Framework version 2.0.0")]
        bool TryGetUpsaleProduct(string productId, out IStoreProduct product);
        /// <summary>
        /// Products are looked up by both product id and catalog id.
        /// </summary>
        bool TryGetProduct(string productId, string catalogId, out IStoreProduct product);

        IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get; }
        /// <summary>
        /// Looks up an upsale wheel multiplier by its id.
        /// </summary>
        IUpsaleWheelMultiplier GetUpsaleWheelMultiplierById(string upMultiplierId);
    }
}
