/*
 * Gives views the player's coin balance and the shop. ServerBalance follows player messages.
 * DisplayBalance is a separate value that views move up and down during animations and then resync
 * from the server value. Catalog data reaches the local StoreManager both through router messages
 * and through LoadCatalog. GetCatalog prices that catalog from the payments store's localized
 * products before returning it. Purchases, initialization, resume and catalog reload pass to the
 * payments component, fetched from the locator on first use. In the editor, shop updates from the
 * payments store are republished as a product-request success message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.CyleBex.Infrastructure.Utility.Driver;
using SelneTia.CyleBex.Integration.Payments;
using SelneTia.CyleBex.Integration.Payments.AppStore;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp.Environment;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models
{
    public class WalletModel : Model, IWalletModel
    {
        public const string SpecialOfferKey = "SpecialOffer";
        private readonly MutableBindableProperty<long> _serverBalance = new MutableBindableProperty<long>();
        private readonly MutableBindableProperty<long> _displayBalance = new MutableBindableProperty<long>();
        private readonly MutableBindableProperty<bool> _balanceIsAnimating = new MutableBindableProperty<bool>();
        private IEnvironmentFlags _flags;
        private PaymentsComponent _paymentsComponent;
        private IEnumerable<IUpsaleWheelMultiplier> _upsaleWheelMultipliers;
        // The shop's catalog view (Domain.ProductStore), fed with the catalog data the payments store
        // (Domains.Purchasables) gets, and priced from that store's localized products.
        private readonly StoreManager _shopStore = new StoreManager();

        public WalletModel(IEnvironmentFlags flags, IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
            : base(modelLocator, router, errorModel)
        {
            _flags = flags;
        }

        protected override void Init()
        {
            // The handler is attached only when the editor flag is set, but Destroy detaches it
            // unconditionally; removing a handler that was never added does nothing for a C#
            // event.
            if(_flags.UNITY_EDITOR)
                PaymentsComponent.StoreReader.ShopUpdated += OnShopUpdated;

            Router.Subscribe<IInitData>(OnInitData);
            Router.Subscribe<IPlayer>(OnPlayer);
            // The UpdateStore method group on this one readonly instance is the subscriber, which
            // is what lets Destroy detach it with an identical delegate.
            Router.Subscribe<ICatalogData>(_shopStore.UpdateStore);
        }

        private void OnShopUpdated(object sender, EventArgs e)
        {
            // Publishes through the locator's DataRouterComponent directly, sending the ids the
            // payments store now lists.
            Locator.GetCoreTechComponent<DataRouterComponent>().Publish(PaymentResultFactory.CreateProductRequestSuccessPayload(PaymentsComponent.StoreReader.StoreProductsIds));
        }

        protected override void Destroy()
        {
            Router.Unsubscribe<IInitData>(OnInitData);
            Router.Unsubscribe<IPlayer>(OnPlayer);
            Router.Unsubscribe<ICatalogData>(_shopStore.UpdateStore);
            
            PaymentsComponent.StoreReader.ShopUpdated -= OnShopUpdated;
        }

        protected PaymentsComponent PaymentsComponent
        {
            get
            {
                if (_paymentsComponent == null)
                {
                    _paymentsComponent = Locator.GetCoreTechComponent<PaymentsComponent>();
                }

                return _paymentsComponent;
            }
        }

        #region Public API

        public BindableProperty<long> ServerBalance { get { return _serverBalance; } }
        public BindableProperty<long> DisplayBalance { get { return _displayBalance; } }
        public BindableProperty<bool> BalanceIsAnimating { get { return _balanceIsAnimating; } }
        public IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get { return _upsaleWheelMultipliers; } }
        
        public void SynchronizeDisplayBalance()
        {
            // Resets the animated value to the last server balance, e.g. server 500 and display
            // 320 after a spend animation gives display 500.
            _displayBalance.Set(_serverBalance.Value);
        }

        public void DecrementDisplayBalance(long amount)
        {
            // There is no clamping: display 100 minus 150 gives -50.
            _displayBalance.Set(_displayBalance.Value - amount);
        }

        public void IncrementDisplayBalance(long amount)
        {
            _displayBalance.Set(_displayBalance.Value + amount);
        }

        public void SetBalanceAnimating(bool state)
        {
            _balanceIsAnimating.Value = state;
        }
        #endregion
        #region Private Methods

        protected virtual void OnInitData(IInitData initData)
        {
            // Stays null until the first init message; GetUpsaleWheelMultiplierById iterates it.
            _upsaleWheelMultipliers = initData.UpsaleWheelMultipliers;
        }

        private void OnPlayer(IPlayer playerInfo)
        {
            // Only the server value moves here; the display value catches up when
            // SynchronizeDisplayBalance is called.
            _serverBalance.Set(playerInfo.Balance);
        }

        #endregion

        public IPromise Initialize()
        {
            return PaymentsComponent.Initialize();
        }

        public IPromise ReloadCatalog()
        {
            return PaymentsComponent.ReloadCatalog();
        }

        public IPromise LoadCatalog(ICatalogData catalog, string specialProductId = null)
        {
            // The local shop view is updated before the payments load starts, so GetCatalog sees
            // the new catalog while that promise is still pending.
            _shopStore.UpdateStore(catalog);
            return PaymentsComponent.LoadCatalog(catalog, specialProductId);
        }

        public IPromise<IPaymentTransaction> Purchase(IStoreProduct product)
        {
            // The payments store holds its own copy of the product, found by store id and catalog.
            var storeProduct = PaymentsComponent.StoreReader.GetProductWithStoreAndCatalogId(product.StoreProductId ?? product.ProductId, product.CatalogId);
            // The store id falls back to the product id. With no matching copy in the payments
            // store, the purchase goes by product id alone and the offer id is not passed on.
            if (storeProduct == null)
            {
                return PaymentsComponent.Purchase(product.ProductId);
            }
            // The offer id is written onto the product object the payments store returned, and
            // that object is what gets purchased.
            storeProduct.OfferId = product.OfferId;
            return PaymentsComponent.Purchase(storeProduct);
        }

        public IPromise<IPaymentTransaction> Purchase(IProduct product, ICatalog catalog, string offerId = null)
        {
            return PaymentsComponent.Purchase(product, catalog, null, offerId);
        }

        public IPromise<IResumeResult> Resume()
        {
            return PaymentsComponent.Resume();
        }

        public bool IsResumptionRequired()
        {
            return PaymentsComponent.IsResumptionRequired;
        }

        public bool IsInitializing
        {
            get { return PaymentsComponent.IsInitializing; }
        }

        public IStoreCatalog GetCatalog()
        {
            // Null until a catalog arrives by message or through LoadCatalog.
            if (_shopStore.StoreReader.Catalog == null)
            {
                return null;
            }
            foreach (var productId in _shopStore.StoreReader.ProductsIds)
            {
                var storeProduct = PaymentsComponent.StoreReader.GetProduct(productId);
                // Products without a localized price keep whatever price the shop view already
                // holds.
                if (storeProduct != null && storeProduct.PriceLocalized != null)
                {
                    _shopStore.UpdateLocalizationForProduct(productId, storeProduct.LocalizedPriceString,
                        storeProduct.PriceLocalized.Currency, (decimal)storeProduct.PriceLocalized.Amount);
                }
            }
            return _shopStore.StoreReader.Catalog;
        }

        public IUpsaleWheelMultiplier GetUpsaleWheelMultiplierById(string upMultiplierId)
        {
            // The id arrives as a string, e.g. "7" matches the multiplier whose Id is 7.
            // Non-numeric text makes int.Parse throw, and the loop throws if the multipliers have
            // not arrived yet.
            var id = int.Parse(upMultiplierId);
            foreach (var multiplier in UpsaleWheelMultipliers)
            {
                if (id == multiplier.Id) return multiplier;
            }

            // Null when no multiplier has that id.
            return null;
        }

        public IPromise<IPaymentTransaction> Purchase(string productId)
        {
            return PaymentsComponent.Purchase(productId);
        }

        public void DebugTogglePreventVerification()
        {
            PaymentsComponent.DebugTogglePreventVerification();
        }

        public void DebugForceClosePending()
        {
            PaymentsComponent.DebugForceClosePending();
        }
    }
}
