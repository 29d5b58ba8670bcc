/*
 * Implements the wallet interface without contacting a payment provider for purchases. Purchasing
 * a store product starts a coroutine that resolves the returned promise after 10 seconds. The
 * result is a transaction built from the product and a randomly chosen upsale multiplier. Catalog
 * loading, initialization and product lookups are passed to CoreTechContext.Payments. The server
 * balance follows router player messages with a version check, while the display balance changes
 * only through the explicit sync, increment and decrement calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.CyleBex.Infrastructure.Utility.Driver;
using SelneTia.CyleBex.Integration.Payments.AppStore;
using SelneTia.Framework.Mvp.Environment;
using UnityEngine;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp.Models.Wallet.Impl
{
    public class FakeWalletModel : Model, IWalletModel
    {
        public FakeWalletModel (IEnvironmentFlags flags)
        {
            _flags = flags;
        }

        private IEnvironmentFlags _flags;
        
        protected override void Initialize ()
        {
            Log.Warn(this, "Using FakeWalletModel, Payments will not work!");
            // The shop relay is attached only in the editor, and Dispose detaches it under the
            // same flag.
            if(_flags.UNITY_EDITOR)
            {
                CoreTechContext.Payments.StoreReader.ShopUpdated += OnShopUpdated;
            }

            CoreTechContext.Router.Subscribe<IInitData>(OnInitData);
            CoreTechContext.Router.Subscribe<IPlayer>(OnPlayerData);
        }

        public override void Reset ()
        {
            ResumptionHasBeenAttemptedRecently = false;
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<IInitData>(OnInitData);
            CoreTechContext.Router.Unsubscribe<IPlayer>(OnPlayerData);
            if(_flags.UNITY_EDITOR)
            {
                CoreTechContext.Payments.StoreReader.ShopUpdated -= OnShopUpdated;
            }
        }

        private void OnShopUpdated (object sender, EventArgs e)
        {
            // Each shop update is republished on the router as a successful product request,
            // carrying the reader's current product ids.
            CoreTechContext.Router.Publish<ScriptedAsyncPayload>(PaymentResultFactory.CreateProductRequestSuccessPayload (CoreTechContext.Payments.StoreReader.StoreProductsIds));
        }

        private void OnInitData(IInitData initData)
        {
            // GetRandomMultiplier reads this cache, so init data must arrive before a purchase.
            _upsaleWheelMultipliers = initData.UpsaleWheelMultipliers;
        }

        private int _serverBalanceUpdateVersion;
        private IEnumerable<IUpsaleWheelMultiplier> _upsaleWheelMultipliers;

        private void OnPlayerData (IPlayer playerInfo)
        {
            // Same rule as UserModel: an unversioned message is always applied, and a versioned
            // one only if it is newer. With stored version 3, a message at 3 is ignored and one at
            // 4 is applied.
            if (playerInfo.UpdateVersion == null)
            {
                _serverBalance.Set (playerInfo.Balance);
            }
            else
            {
                if (playerInfo.UpdateVersion.Value > _serverBalanceUpdateVersion)
                {
                    _serverBalance.Set (playerInfo.Balance);
                    _serverBalanceUpdateVersion = playerInfo.UpdateVersion.Value;
                }
            }
        }

        private readonly MutableBindableProperty<long> _serverBalance = new MutableBindableProperty<long> ();
        /// <summary>
        /// Player messages never write the display balance, so it differs from the server balance
        /// until SynchronizeDisplayBalance copies it over.
        /// </summary>
        private readonly MutableBindableProperty<long> _displayBalance = new MutableBindableProperty<long> ();

        public BindableProperty<long> ServerBalance
        {
            get { return _serverBalance; }
        }

        public BindableProperty<long> DisplayBalance
        {
            get { return _displayBalance; }
        }

        public void SynchronizeDisplayBalance ()
        {
            _displayBalance.Set (_serverBalance.Value);
        }

        public void DecrementDisplayBalance (long amount)
        {
            // No lower bound is applied: a display balance of 100 decremented by 150 becomes -50.
            _displayBalance.Set (_displayBalance.Value - amount);
        }

        public void IncrementDisplayBalance (long amount)
        {
            _displayBalance.Set (_displayBalance.Value + amount);
        }

        public IPromise InitializeWallet ()
        {
            return CoreTechContext.Payments.Initialize ();
        }

        public IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null)
        {
            return CoreTechContext.Payments.LoadCatalog(catalog, specialProductId);
        }

        public IPromise ReloadCatalog ()
        {
            // Passes null as the first argument, as ReloadCatalogs does below.
            return CoreTechContext.Payments.ReloadCatalog (null);
        }

        public IPromise ReloadCatalog (CatalogType catalogType)
        {
            return CoreTechContext.Payments.ReloadCatalog (null, catalogType.AsString ());
        }

        public IPromise ReloadCatalogs (IEnumerable<CatalogType> catalogTypes)
        {
            return CoreTechContext.Payments.ReloadCatalogs (null, catalogTypes);
        }

        public ICollection<IStoreProduct> GetCatalogProducts (CatalogType catalogType)
        {
            return CoreTechContext.Payments.StoreReader.GetProductsFromCatalog (catalogType);
        }

        public bool IsPurchasing { get; private set; }

        public IPromise<IPaymentTransaction> Purchase (IStoreProduct product)
        {
            // The flag stays set until CompleteAfterDelay finishes.
            IsPurchasing = true;

            var promise = new Promise<IPaymentTransaction> ();
            var transaction = new PaymentTransaction(product, GetRandomMultiplier());


            // The promise is returned unresolved; the scheduled coroutine dispatches it later.
            Scheduler.Instance.SubmitCoroutine (CompleteAfterDelay (promise, transaction));
            return promise;
        }

        private IUpsaleWheelMultiplier GetRandomMultiplier()
        {
            var options = _upsaleWheelMultipliers.ToList();
            // Unity's integer Random.Range excludes its upper bound, so with 3 multipliers the
            // index is 0, 1 or 2.
            return options[UnityEngine.Random.Range(0, options.Count)];
        }

        public IPromise<IPaymentTransaction> Purchase (string productId)
        {
            IsPurchasing = true;
            throw new NotImplementedException ();
        }

        public IPromise<IPaymentTransaction> Purchase (IProduct product, ICatalog generalCatalog, ICatalog upsaleCatalog = null, string offerId = null)
        {
            IsPurchasing = true;
            throw new NotImplementedException();
        }

        public IPromise<IResumeResult> Resume ()
        {
            IsPurchasing = true;
            throw new NotImplementedException ();
        }

        private IEnumerator CompleteAfterDelay (IPromise<IPaymentTransaction> outcome, IPaymentTransaction transaction)
        {
            // Waits 10 seconds of game time, dispatches the transaction, then clears IsPurchasing.
            yield return new WaitForSeconds (10);
            outcome.Dispatch (transaction);
            IsPurchasing = false;
        }

        /// <summary>
        /// Resumption is never reported as required by this model.
        /// </summary>
        public bool IsResumptionRequired { get { return false; } }

        public bool ResumptionHasBeenAttemptedRecently { get; set; }

        public bool IsInitializing
        {
            get { return CoreTechContext.Payments.IsInitializing; }
        }

        [Obsolete("Use the version that also takes a catalogId. This will be removed from Framework version 2.0.0")]
        public bool TryGetUpsaleProduct(string productId, out IStoreProduct product)
        {
            // The lookup uses the product id alone and then switches to its upsale product. The
            // result is true only when that upsale product exists and is available.
            product = CoreTechContext.Payments.StoreReader.GetProductWithStoreAndCatalogId(productId);
            if (product != null)
            {
                product = product.UpsaleProduct;
            }
            return product != null && product.IsProductAvailable;
        }

        public bool TryGetProduct(string productId, string catalogId, out IStoreProduct product)
        {
            product = CoreTechContext.Payments.StoreReader.GetProductWithStoreAndCatalogId(productId, catalogId);
            // A product that is found but unavailable is still returned through the out parameter,
            // while the method returns false.
            return product != null && product.IsProductAvailable;
        }

        public IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers
        {
            get { return _upsaleWheelMultipliers; }
        }

        public IUpsaleWheelMultiplier GetUpsaleWheelMultiplierById(string upMultiplierId)
        {
            // Int32.Parse throws for null or non-numeric ids. Otherwise the first multiplier with
            // a matching Id is returned, or null if none matches.
            int id = Int32.Parse(upMultiplierId);

            foreach (var multiplier in UpsaleWheelMultipliers)
            {
                if (id == multiplier.Id)
                {
                    return multiplier;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Reads values through from the product and multiplier on each access. Sandbox and
    /// TransactionWas are constantly true, and TransactionId is a fixed string.
    /// </summary>
    internal class PaymentTransaction : IPaymentTransaction
    {
        private IStoreProduct _product;
        private IUpsaleWheelMultiplier _multiplier;

        public PaymentTransaction(IStoreProduct product, IUpsaleWheelMultiplier multiplier)
        {
            _product = product;
            _multiplier = multiplier;
        }

        public float Amount{
            get { return _product.GameAmount; }
        }
        public float AmountInCents { 
            get { return _product.Price.Amount; }
        }
        public string Currency { 
            get { return _product.Price.Currency; }
        }

        public string MultiplierId {
            get { return _multiplier.Id.ToString(); }
        }

        public string ProductId {
            get { return _product.ProductId; }
        }
        public bool Sandbox {
            get { return true; }
        }
        public string TransactionId {
            get { return "faketransaction1"; }
        }
        public bool TransactionWas {
            get { return true; }
        }
        public IEnumerable<IAward> Awards {
            get { return _product.Awards;}
        }
    }
}
