using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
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

        IStoreReader StoreReader { get; }
        bool IsDebugScriptable { get; }

        void TurnDebugScriptableOn();

        /// <summary>
        /// Meant to run before catalog loads or purchases; PaymentError.NotInitialised covers calls
        /// made too early.
        /// </summary>
        IPromise Initialize();

        IPromise ReloadCatalog(string location = null, string type = null);
        IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null);

        IPromise<IPaymentTransaction> Purchase(IStoreProduct product);
        IPromise<IPaymentTransaction> Purchase(string productId, ICatalogData catalog, string offerId = null);
        IPromise<IPaymentTransaction> Purchase(string productId);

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
