/*
 * Acts as the shop's entry state. On entry it refuses while the wallet is still initializing,
 * showing an error and then ShopExit. A stored product payload is forwarded directly to
 * PaymentBuyProduct. Otherwise it initializes the wallet with the UI disabled, then dispatches to
 * the shop or to payment resumption. Initialization failures log the reason, show a
 * shop-unavailable error and exit the shop.
 */
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Wallet;
using System;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Payments;


namespace SelneTia.JalraTo.VisualStateMachine
{
    public class ShopLoader : PresenterBehaviour, IInitializeStateHandler<JalraTo.Core.Tuple<IProduct, ICatalog, string>>, IEnterStateHandler
    {
        private ICashmanWalletModel WalletModel { get { return Locator.Get<ICashmanWalletModel>(); } }
        private ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }
        /// <summary>
        /// Set by OnInitializeState and kept for later entries. A null payload means the shop is
        /// opened normally.
        /// </summary>
        private JalraTo.Core.Tuple<IProduct, ICatalog, string> _payloadFromCrm;

        public void OnInitializeState(JalraTo.Core.Tuple<IProduct, ICatalog, string> payload)
        {
            _payloadFromCrm = payload;
        }

        public void OnEnterState()
        {
            if (WalletModel.IsInitializing)
            {
                // Checked first, so a stored payload is not forwarded while the wallet is
                // initializing.
                ThrowError(PaymentError.ShopNotInitialized, ExitShop);
            }
            else if (_payloadFromCrm != null)
            {
                Dispatch(StateMachineEvents.Triggers.PaymentBuyProduct, _payloadFromCrm);
            }
            else
            {
                OpenShop();
            }
        }

        private void OpenShop()
        {
            ApplicationModel.DisableUI();
            // Finally re-enables the UI whether initialization succeeds or fails.
            WalletModel.InitializeWallet().Then(OnInitialize).Finally(OnInitializeFinaly).Fail(OnInitializeFail);
        }

        private void OnInitialize()
        {
            Dispatch(GetShopTrigger());
        }

        private void OnInitializeFinaly()
        {
            ApplicationModel.EnableUI();
        }

        private void OnInitializeFail(Exception error)
        {
            // Both branches show the same error and exit. Only the logged reason differs.
            AppStoreException appStoreException = error as AppStoreException;

            if (appStoreException != null)
            {
                Log.Warn(this, "ShopInitializeFailed (AppStoreException) with reason:" + appStoreException.Error);

                OnShopErrorDispatch();
            }
            else
            {
                Log.Warn(this, "ShopInitializeFailed (Exception) with reason:" + error.Message);
                OnShopErrorDispatch();
            }
        }

        private StateMachineEvents.Triggers GetShopTrigger()
        {
            // Defaults to ToShop. It switches to PaymentResumption when the wallet reports that a
            // resumption is required.
            StateMachineEvents.Triggers result = StateMachineEvents.Triggers.ToShop;

            if (WalletModel.IsResumptionRequired)
            {
                result = StateMachineEvents.Triggers.PaymentResumption;
            }

            return result;
        }

        private void OnShopErrorDispatch()
        {
            ThrowError(PaymentError.ShopNotAvaliable, ExitShop);
        }

        private void ExitShop()
        {
            Dispatch(StateMachineEvents.Triggers.ShopExit);
        }
    }
}
