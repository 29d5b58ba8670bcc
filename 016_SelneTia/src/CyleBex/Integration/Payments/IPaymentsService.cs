using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Infrastructure.Payments;

namespace SelneTia.CyleBex.Integration.Payments
{
    /// <summary>
    /// In-app purchase flow; finished store transactions reach callers through
    /// PaymentReadyForDelivery.
    /// </summary>
    public interface IPaymentsService
    {
        event Action<IAppStoreTransaction> PaymentReadyForDelivery;
        /// <summary>
        /// A verified purchase: product id and offer id (null without one).
        /// </summary>
        event Action<string, string> Purchased;
        /// <summary>
        /// A purchase of an earlier run delivered now: product id.
        /// </summary>
        event Action<string> PurchaseRecovered;

        IStoreReader StoreReader { get; }
        bool IsDebugScriptable { get; }

        void TurnDebugScriptableOn();

        /// <summary>
        /// Meant to run before catalog loads or purchases; PaymentError.NotInitialised covers calls
        /// made too early.
        /// </summary>
        IPromise Initialize();

        IPromise ReloadCatalog(string location = null, string type = null);
        /// <summary>
        /// The catalogs of those types are replaced by the server's.
        /// </summary>
        IPromise ReloadCatalogs(string location, IEnumerable<CatalogType> types);
        IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null, IEnumerable<CatalogType> catalogTypes = null);

        IPromise<IPaymentTransaction> Purchase(IStoreProduct product);
        IPromise<IPaymentTransaction> Purchase(string productId, ICatalogData catalog, string offerId = null);
        IPromise<IPaymentTransaction> Purchase(string productId);
        IPromise<IPaymentTransaction> Purchase(IProduct product, ICatalog generalCatalog, ICatalog upsaleCatalog = null, string offerId = null);

        /// <summary>
        /// Completes purchases left pending earlier; check IsResumptionRequired first.
        /// </summary>
        IPromise<IResumeResult> Resume();

        bool IsResumptionRequired { get; }
        bool IsInitializing { get; }
    }

    public enum PaymentError
    {
        UnknownError,
        NotInitialised,
        MissingProduct
    }
}
