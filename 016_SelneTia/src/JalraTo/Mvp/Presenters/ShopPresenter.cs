/*
 * Drives the coin shop state. If the wallet reports a pending resumption, entering hands off to
 * payment resumption. Otherwise it picks the coin store A/B test and reloads the catalogue. A
 * successful reload raises OnCatalogueLoad and logs the open; a failed one raises an error whose
 * callback leaves the shop. Purchases and closing are dispatched to the state machine from the
 * view.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.StateMachine;
using SelneTia.Framework.VisualStateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class ShopPresenter : PresenterBehaviour, IEnterStateHandler
    {
        public event Action OnCatalogueLoad;
        /// <summary>
        /// Starts null; FilterShopABTest overwrites it only on a match, so with no match it keeps
        /// its previous value.
        /// </summary>
        private readonly MutableBindableProperty<IAbTest> _abTestCoinDesign = new MutableBindableProperty<IAbTest>(null);
        private WalletModel WalletModel => Locator.Get<WalletModel>();
        private GameModel GameModel => Locator.Get<GameModel>();

        public BindableProperty<IAbTest> AbTestCoinDesign => _abTestCoinDesign;

        public bool IsAbTestCoinDesignV2()
        {
            // Returns false when no test was picked; the string comparison is ordinal and
            // case-sensitive.
            return _abTestCoinDesign.Value != null && string.Equals(_abTestCoinDesign.Value.Value, "v2_design");
        }

        private void FilterShopABTest(IEnumerable<IAbTest> abTest)
        {
            // Takes the first test with the coin store experiment name and stops.
            foreach (var test in abTest)
            {
                if (string.Equals(test.ExperimentName, "coin_store_design"))
                {
                    _abTestCoinDesign.Value = test;
                    break;
                }
            }
        }

        public void OnEnterState()
        {
            // When resumption is required, the A/B filter and catalogue reload are skipped for
            // this entry.
            if (IsResumptionRequired())
            {
                GoToPaymentResumption();
            }
            else
            {
                FilterShopABTest(ApplicationModel.AbTesting);
                ReloadCatalog();
            }
        }

        private void ReloadCatalog()
        {
            WalletModel.ReloadCatalog().Then(OnReloadCatalogue).Fail(OnReloadCatalogueFail);
        }

        private void OnReloadCatalogue()
        {
            ExecuteAction(OnCatalogueLoad);
            AnalyticsModel.LogCalogueOpen(GetCatalog().CatalogId);
        }

        private void OnReloadCatalogueFail(Exception error)
        {
            // During a network loss the failure is neither logged nor reported here, and the shop
            // stays open.
            if(!ApplicationFlowModel.IsNetworkLoss.Value)
            {
                Log.Warn(this, ("CatalogueLoadFailure with reason:" + error.Message));
                ThrowError(SelneTia.Framework.Mvp.Models.Errors.PaymentError.LoadCatalog.WithCallBack(ExitShop));
            }
        }

        public IStoreCatalog GetCatalog()
        {
            return WalletModel.GetCatalog();
        }

        public void OnBuyProduct(IStoreProduct buyProduct)
        {
            Dispatch(StateMachineEvents.Triggers.PaymentBuyProduct, buyProduct);
        }

        public bool IsResumptionRequired()
        {
            return WalletModel.IsResumptionRequired();
        }

        public void GoToPaymentResumption()
        {
            AnalyticsModel.LogPaymentResumptionStarted();
            // Dispatched with a null payload, unlike PaymentBuyProduct, which carries the product.
            Dispatch(StateMachineEvents.Triggers.PaymentResumption, null);
        }

        public void OnCloseView()
        {
            AnalyticsModel.LogCalogueClosed(GetCatalog().CatalogId);
            ExitShop();
        }

        private void ExitShop()
        {
            Dispatch(StateMachineEvents.Triggers.ShopExit);
        }
    }
}
