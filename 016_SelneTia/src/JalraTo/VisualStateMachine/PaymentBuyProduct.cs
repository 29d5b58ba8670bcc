/*
 * Starts a product purchase from one of two payloads: a store product from the shop, or a product,
 * catalog and string tuple from the CRM path, each stored by its own OnInitializeState. On
 * entering the state, a wallet that requires resumption diverts the flow to payment resumption and
 * logs its start. Otherwise the stored payload is dispatched with the payment-processing trigger.
 */
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using System;

namespace SelneTia.JalraTo.VisualStateMachine
{
    public class PaymentBuyProduct : PresenterBehaviour,
        StateMachine.IInitializeStateHandler<IStoreProduct>,
        StateMachine.IInitializeStateHandler<JalraTo.Core.Tuple<IProduct, ICatalog, String>>,
        IEnterStateHandler
    {
        private IStoreProduct _payloadFromShop;
        private JalraTo.Core.Tuple<IProduct, ICatalog, String> _payloadFromCrm;
        
		private ICashmanWalletModel WalletModel
		{
			get { return Locator.Get<ICashmanWalletModel>(); }
		}
        
        public void OnInitializeState(IStoreProduct payload)
        {
            _payloadFromShop = payload;
        }

        public void OnInitializeState(JalraTo.Core.Tuple<IProduct, ICatalog, String> payload)
        {
            _payloadFromCrm = payload;
        }

        public void OnEnterState()
        {
            // The shop payload is checked first, so if both were initialized the shop product is
            // used; with neither, only a warning is logged and nothing is dispatched.
            if (_payloadFromShop != null)
            {
                ProcessBuyProduct(PaymentProcessingFromShop);
            }
            else if (_payloadFromCrm != null)
            {
                ProcessBuyProduct(PaymentProcessingViewFromCrm);
            }
            else
            {
                Log.Warn(this, "You're trying to buy a product with the wrong payload");
            }
        }

        /// <summary>
        /// Resumption is checked at purchase time for both payload kinds, so a required resumption
        /// always takes precedence over a new purchase.
        /// </summary>
        private void ProcessBuyProduct(Action paymentProcessing)
        {
            if (IsResumptionRequired())
            {
                GoToPaymentResumption();
            }
            else
            {
                paymentProcessing();
            }
        }

        private void PaymentProcessingFromShop()
        {
            Dispatch(StateMachineEvents.Triggers.PaymentProcessing, _payloadFromShop);
        }

        private void PaymentProcessingViewFromCrm()
        {
            Dispatch(StateMachineEvents.Triggers.PaymentProcessing, _payloadFromCrm);
        }

        private bool IsResumptionRequired()
        {
            return WalletModel.IsResumptionRequired;
        }

        private void GoToPaymentResumption()
        {
            AnalyticsModel.LogPaymentResumptionStarted();
            Dispatch(StateMachineEvents.Triggers.PaymentResumption);
        }
    }
}
