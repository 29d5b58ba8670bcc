/*
 * Exposes the piggy bank model's state to the progress widget and handles the piggy bank button. A
 * click clears the downloads-permitted scheduler flag and the download-tiles analytics, then
 * initializes the wallet. On success it goes to payment resumption if the wallet needs it,
 * otherwise to the piggy bank state. On failure it logs the reason and shows a shop-unavailable
 * error whose callback raises EnableInteraction. On exit, listeners on the bound properties are
 * flushed.
 */
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Views;
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Cashman.Models.PiggyBank;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Wallet;
using Error = SelneTia.Framework.Mvp.Models.Errors.Error;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class PiggyBankProgressPresenter : CashmanBasePresenterBehaviour
    {
        /// <summary>
        /// Forwards add and remove to the model's event, so subscribers attach directly to the
        /// model rather than to this presenter.
        /// </summary>
        public event Action UserXpChanged
        {
            add { PiggyBankModel.UserXpChanged += value; }
            remove { PiggyBankModel.UserXpChanged -= value; }
        }



        /// <summary>
        /// Raised through the callback of the shop-unavailable error, after the wallet fails to
        /// initialize.
        /// </summary>
        public event Action EnableInteraction;

        #region Bindable properties
        public BindableProperty<IPiggyBank> PiggyBank { get { return PiggyBankModel.PiggyBank; } }
        public bool HasPiggyBank { get { return PiggyBankModel.HasPiggyBank; } }
        public bool IsPiggyBankLocked { get { return PiggyBankModel.IsPiggyBankLocked; } }
        public BindableProperty<PiggyBankProgressState> PiggyBankProgressState { get { return PiggyBankModel.PiggyBankState; } }
        #endregion

        #region Private Properties
        private ICashmanPiggyBankModel PiggyBankModel { get { return Locator.Get<ICashmanPiggyBankModel>(); } }

        private bool IsWalletInitializing { get { return WalletModel.IsInitializing; } }
        private bool IsWalletResumptionRequired { get { return WalletModel.IsResumptionRequired; } }
        private ICashmanWalletModel WalletModel { get { return Locator.Get<ICashmanWalletModel>(); } }
        #endregion

        #region Gameloop events

        public override void OnExitState()
        {
            base.OnExitState();

            // Flushes listeners on both bound properties so views do not keep receiving updates
            // after the state exits.
            PiggyBank.FlushListeners();
            PiggyBankProgressState.FlushListeners();
        }

        private void GoToPaymentResumption()
        {
            AnalyticsModel.LogPaymentResumptionStarted();
            EnterGate(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.PaymentResumption);
        }
        #endregion
        public void OnButtonPiggyBankClicked()
        {
            // Clears the downloads-permitted flag before the wallet starts initializing.
            AssetModel.SchedulerClearFlag(SelneTia.JalraTo.Mvp.Models.Assets.Bundle.AssetBundleScheduleFlags.DownloadsPermitted);

            AnalyticsModel.DownloadTilesAnalytics.Clear();
            InitializeWalletModel();
        }

        private void InitializeWalletModel()
        {
            WalletModel.InitializeWallet().Then(OnInitializeWalletModelSucess).Fail(OnInitializeWalletModelFail);
        }

        private void OnInitializeWalletModelSucess()
        {
            // Resumption is checked after initialization succeeds, because that flag is read from
            // the initialized wallet.
            if (IsWalletResumptionRequired)
            {
                GoToPaymentResumption();
            }
            else
            {
                Dispatch(StateMachineEvents.Triggers.PiggyBank);
            }
        }

        private void OnInitializeWalletModelFail(Exception error)
        {
            // Both branches raise the same error. They differ only in what is logged: the store's
            // Error for an AppStoreException, the Message for anything else.
            AppStoreException appStoreException = error as AppStoreException;

            if (appStoreException != null)
            {
                Log.Warn(this, "ShopInitializeFailed (AppStoreException) with reason:" + appStoreException.Error);

                OnInitializeWalletModelError();
            }
            else
            {
                Log.Warn(this, "ShopInitializeFailed (Exception) with reason:" + error.Message);
                OnInitializeWalletModelError();
            }
        }

        private void OnInitializeWalletModelError()
        {
            ThrowError(PaymentError.ShopNotAvaliable, OnEnableInteraction);
        }

        private void OnEnableInteraction()
        {
           EnableInteraction.Call();
        }
    }
}
