/*
 * Routes a purchase request into the payment flow. Each initialize handler stores its payload and
 * then either sends the state machine to payment resumption, when the wallet reports an unfinished
 * earlier payment, or forwards that payload with the PaymentProcessing trigger. The shop path
 * carries an IStoreProduct and the CRM path a string-and-catalog tuple. The payload is stored
 * before ProcessBuyProduct runs, because the processing delegates read it from the fields.
 */
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.StateMachine;
using System;

namespace SelneTia.Framework.VisualStateMachine
{
    public class PaymentBuyProduct : PresenterBehaviour, IInitializeStateHandler<IStoreProduct>, IInitializeStateHandler<JalraTo.Core.Tuple<string, ICatalogData>>
    {
        /// <summary>
        /// One of these two is set by each initialize call, the one that the delegate passed to
        /// ProcessBuyProduct later dispatches.
        /// </summary>
        private IStoreProduct _payloadFromShop;
        private JalraTo.Core.Tuple<string, ICatalogData> _payloadFromCrm;

		private WalletModel WalletModel
		{
			get { return Locator.Get<WalletModel>(); }
		}
        private GameModel GameModel
        {
            get { return Locator.Get<GameModel>(); }
        }

		private string AnalyticsPaymentLocation
        {
            // Falls back to "lobby" when no game is open; CurrentGame.Value is read only after
            // HasCurrentGame is true.
            get { return GameModel.HasCurrentGame ? GameModel.CurrentGame.Value.InternalName : "lobby"; }
		}

        public void OnInitializeState(IStoreProduct payload)
        {
            _payloadFromShop = payload;
            ProcessBuyProduct(PaymentProcessingFromShop);
        }

        public void OnInitializeState(JalraTo.Core.Tuple<string, ICatalogData> payload)
        {
            _payloadFromCrm = payload;
            ProcessBuyProduct(PaymentProcessingViewFromCrm);
        }

       /// <summary>
       /// Resumption takes priority: when it is required, the given delegate is not invoked and the
       /// stored payload is not dispatched.
       /// </summary>
       private void ProcessBuyProduct(Action paymentProcessing)
       {
           if (IsResumptionRequired())
                GoToPaymentResumption();
            else
                paymentProcessing();
        }

        private void PaymentProcessingFromShop()
        {
            Dispatch(StateMachineEvents.Triggers.PaymentProcessing, _payloadFromShop);
        }
        
        private void PaymentProcessingViewFromCrm()
        {
            Dispatch(StateMachineEvents.Triggers.PaymentProcessing, _payloadFromCrm);
        }

        public bool IsResumptionRequired()
        {
            return WalletModel.IsResumptionRequired(); 
        }

        public void GoToPaymentResumption()
        {
            AnalyticsModel.LogPaymentResumptionStarted();
            // The resumption state later dispatches PaymentProcessing with null as well, which
            // PaymentProcessingPresenter treats as a resume rather than a purchase.
            Dispatch(StateMachineEvents.Triggers.PaymentResumption, null);
        }
    }
}
