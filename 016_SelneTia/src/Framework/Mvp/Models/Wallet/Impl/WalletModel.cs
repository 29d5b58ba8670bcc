/*
 * Holds two balances: a server balance set from player messages on the router, and a display
 * balance the UI moves locally and realigns with SynchronizeDisplayBalance. Initialize subscribes
 * to player and upsale-multiplier messages and Dispose unsubscribes. In the editor it also listens
 * for shop updates and publishes a simulated product-request success. Purchase and Resume forward
 * to the payments context and keep IsPurchasing true until the returned promise succeeds or fails.
 * Catalog and product lookups forward to the payment store reader.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.CyleBex.Integration.Payments.AppStore;

namespace SelneTia.Framework.Mvp.Models.Wallet.Impl
{
    public class WalletModel : Model, IWalletModel
    {
        private Environment.IEnvironmentFlags _flags;
        /// <summary>
        /// Highest versioned update applied so far; starts at 0 and is only raised by versioned
        /// player messages.
        /// </summary>
        private int _serverBalanceUpdateVersion;
        private readonly MutableBindableProperty<long> _serverBalance = new MutableBindableProperty<long>();
        private readonly MutableBindableProperty<long> _displayBalance = new MutableBindableProperty<long>();

        public WalletModel(Environment.IEnvironmentFlags flags)
        {
            _flags = flags;
        }

        /// <summary>
        /// In the editor no store returns product results, so shop updates are answered with a
        /// simulated success payload.
        /// </summary>
        protected override void Initialize()
        {
            if (_flags.UNITY_EDITOR)
            {
                CoreTechContext.Payments.StoreReader.ShopUpdated += OnShopUpdated;
            }
            CoreTechContext.Router.Subscribe<IEnumerable<IUpsaleWheelMultiplier>>(OnPaymentCreatedData);
            CoreTechContext.Router.Subscribe<IPlayer>(OnPlayerData);
        }
        
        /// <summary>
        /// Only the resumption flag is cleared; both balances and the stored version are kept.
        /// </summary>
        public override void Reset()
        {
            ResumptionHasBeenAttemptedRecently = false;
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<IEnumerable<IUpsaleWheelMultiplier>>(OnPaymentCreatedData);
            CoreTechContext.Router.Unsubscribe<IPlayer>(OnPlayerData);
            
            if (_flags.UNITY_EDITOR)
            {
                CoreTechContext.Payments.StoreReader.ShopUpdated -= OnShopUpdated;
            }
        }
        
        private void OnShopUpdated(object sender, EventArgs e)
        {
            // fake product request result in editor
            CoreTechContext.Router.Publish(PaymentResultFactory.CreateProductRequestSuccessPayload(CoreTechContext.Payments.StoreReader.StoreProductsIds));
        }
        
        private void OnPlayerData(IPlayer playerInfo)
        {
            // Unversioned updates always overwrite the balance and leave the stored version alone;
            // versioned ones apply only when strictly newer, e.g. with 5 stored, version 4 is
            // ignored and 6 is applied.
            if (playerInfo.UpdateVersion == null)
            {
                _serverBalance.Set(playerInfo.Balance);
            }
            else if (playerInfo.UpdateVersion > _serverBalanceUpdateVersion)
            {
                _serverBalance.Set(playerInfo.Balance);
                _serverBalanceUpdateVersion = (int)playerInfo.UpdateVersion;
            }
        }

        private void OnPaymentCreatedData(IEnumerable<IUpsaleWheelMultiplier> data)
        {
            // A null message keeps the previous multipliers.
            if (data != null)
            {
                UpsaleWheelMultipliers = data;
            }
        }
        
        public BindableProperty<long> ServerBalance =>  _serverBalance;
        public BindableProperty<long> DisplayBalance => _displayBalance;

        public void SynchronizeDisplayBalance()
        {
            // Display and server balance are equal only right after this call; increments and
            // decrements change the display value alone.
            _displayBalance.Set(_serverBalance.Value);
        }
        
        public void DecrementDisplayBalance(long amount)
        {
            // No lower bound is applied, so a large amount can take the display balance below
            // zero.
            _displayBalance.Set(_displayBalance.Value - amount);
        }

        public void IncrementDisplayBalance(long amount)
        {
            _displayBalance.Set(_displayBalance.Value + amount);
        }
        
        public IPromise InitializeWallet()
        {
            return CoreTechContext.Payments.Initialize();
        }

        public IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null)
        {
            return CoreTechContext.Payments.LoadCatalog(catalog, specialProductId, null);
        }

        public IPromise ReloadCatalog(CatalogType catalogType)
        {
            return CoreTechContext.Payments.ReloadCatalogs(null, new[] { catalogType });
        }

        public IPromise ReloadCatalogs(IEnumerable<CatalogType> catalogTypes)
        {
            return CoreTechContext.Payments.ReloadCatalogs(null, catalogTypes);
        }
        
        public ICollection<IStoreProduct> GetCatalogProducts(CatalogType catalogType)
        {
            return CoreTechContext.Payments.StoreReader.GetProductsFromCatalog(catalogType);
        }

        public IPromise<IPaymentTransaction> Purchase(IStoreProduct product)
        {
            IsPurchasing = true;
            var purchaseResult = CoreTechContext.Payments.Purchase(product);
            // The same handler is attached to success and failure, so the flag clears whichever
            // way the purchase ends.
            purchaseResult.Then(OnPurchaseEnded).Fail(OnPurchaseEnded);
            return purchaseResult;
        }

        public IPromise<IPaymentTransaction> Purchase(IProduct product, ICatalog generalCatalog, ICatalog upsaleCatalog = null, string offerId = null)
        {
            IsPurchasing = true;
            var purchaseResult = CoreTechContext.Payments.Purchase(product, generalCatalog, upsaleCatalog, offerId);
            purchaseResult.Then(OnPurchaseEnded).Fail(OnPurchaseEnded);
            return purchaseResult;
        }

        public IPromise<SelneTia.CyleBex.Infrastructure.Payments.IResumeResult> Resume()
        {
            // Resume sets the same purchasing flag as a purchase.
            IsPurchasing = true;
            var result = CoreTechContext.Payments.Resume();
            result.Then(OnPurchaseEnded).Fail(OnPurchaseEnded);
            return result;
        }

        public bool IsPurchasing { get; private set; }
        
        private void OnPurchaseEnded(object obj)
        {
            IsPurchasing = false;
        }

        public bool IsResumptionRequired => CoreTechContext.Payments.IsResumptionRequired;
        
        public bool ResumptionHasBeenAttemptedRecently { get; set; } = false;
        
        public bool IsInitializing => CoreTechContext.Payments.IsInitializing;

        /// <summary>
        /// Looks up the product by id alone and returns its upsale product; the out value may be
        /// non-null even when the result is false because it is unavailable.
        /// </summary>
        [Obsolete("Use the version that also takes a catalogId. This will be removed from Framework version 2.0.0")]
        public bool TryGetUpsaleProduct(string productId, out IStoreProduct product)
        {
            product = CoreTechContext.Payments.StoreReader.GetProduct(productId);
            if (product != null)
            {
                product = product.UpsaleProduct;
            }
            return product != null && product.IsProductAvailable;
        }

        public bool TryGetProduct(string productId, string catalogId, out IStoreProduct product)
        {
            // True only when the product exists for that catalog and is available; an unavailable
            // product is still returned through the out parameter.
            product = CoreTechContext.Payments.StoreReader.GetProductWithStoreAndCatalogId(productId, catalogId);
            return product != null && product.IsProductAvailable;
        }
        
        public IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get; private set; }
        
        public IUpsaleWheelMultiplier GetUpsaleWheelMultiplierById(string upMultiplierId)
        {
            // int.Parse throws on a non-numeric id, and the loop needs a multiplier message to
            // have arrived first; the first matching id wins, otherwise null.
            int upMultiplierIdInt = int.Parse(upMultiplierId);
            foreach (var upsaleWheelMultiplier in UpsaleWheelMultipliers)
            {
                if (upMultiplierIdInt == upsaleWheelMultiplier.Id)
                {
                    return upsaleWheelMultiplier;
                }
            }
            return null;
        }
    }
}
