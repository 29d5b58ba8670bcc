/*
 * Runs the actual purchase or resume after the processing state is entered, following a
 * half-second delay on the app coroutine group. Initialization picks the purchase delegate for a
 * shop or a CRM payload. When neither payload is set, the presenter resumes unfinished payments
 * instead and measures the coins gained as the change in server balance. Results are dispatched as
 * PaymentComplete or PaymentAlreadyComplete. Failures are mapped to payment errors whose callbacks
 * exit the shop or, on a user cancel, return to it.
 */
using System;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.StateMachine;
using UnityEngine;
using System.Collections;
using SelneTia.CyleBex.Core.Logging;
using System.Collections.Generic;
using System.Linq;
using PaymentError = SelneTia.Framework.Mvp.Models.Errors.PaymentError;
using Error = SelneTia.Framework.Mvp.Models.Errors.Error;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	using SelneTia.JalraTo.Core;

    public class PaymentProcessingPresenter : PresenterBehaviour, IEnterStateHandler, IInitializeStateHandler<IStoreProduct>, IInitializeStateHandler<Tuple<IProduct, ICatalog, string>>
	{
		/// <summary>
		/// Shared signature of PurchaseFromShop and PurchaseFromCrm: OnInitializeState picks the
		/// source once, and ProcessPurchasePayment calls it without knowing which.
		/// </summary>
		private delegate IPromise<IPaymentTransaction> ExecutePurchasePayment();

		private ExecutePurchasePayment _executePurchasePayment;

		private IStoreProduct _payloadFromShop;
		private Tuple<IProduct, ICatalog, string> _payloadFromCrm;
		
		private IPaymentTransaction paymentTransaction;

		/// <summary>
		/// Server balance captured before Resume and subtracted afterwards, giving the coins the
		/// resume added.
		/// </summary>
		private long _userServerBalance;
		
		private WalletModel WalletModel
		{
            get { return Locator.Get<WalletModel>(); }
		}

		private GameModel GameModel
		{
			get { return Locator.Get<GameModel>(); }
		}

        public void OnEnterState()
        {
            // Processing starts after a 0.5 second wait, so the payload fields are read then
            // rather than at entry.
            CoroutineScheduler.Instance.RunCoroutine(StartPaymentProcessing(0.5f), CoroutineScheduler.CoroutineGroupType.AppGroup);
        }

        public void OnInitializeState(IStoreProduct payload)
		{
			_payloadFromShop = payload;
			_executePurchasePayment = PurchaseFromShop;
		}
		
		public void OnInitializeState(Tuple<IProduct, ICatalog, string> payload)
		{
			_payloadFromCrm = payload;
			_executePurchasePayment = PurchaseFromCrm;
		}

	    private IEnumerator StartPaymentProcessing(float time)
	    {
		    yield return new WaitForSeconds(time);
		    
		    InitPaymentProcessing();
	    }
	    
       private void InitPaymentProcessing()
       {
           // Both null is the resumption route, reached for example when
           // PaymentResumptionPresenter dispatches PaymentProcessing with a null payload.
           if (_payloadFromShop == null && _payloadFromCrm == null)
           {
               ProcessResumePayment();
           }
           else
           {
               ProcessPurchasePayment();
           }
       }

       #region Resume Process

        private void ProcessResumePayment()
        {
            // Read before Resume so the later difference isolates what the resume credited; 5,000
            // before and 5,800 after gives 800.
            _userServerBalance = WalletModel.ServerBalance.Value;
            
            WalletModel.Resume()
                .Then(OnResumePayment)
                .Fail(PaymentFailure);
        }

		private void OnResumePayment(IResumeResult resumeTransactions)
		{
		    // No delivered receipts means nothing was resumed, and this is reported as
		    // PaymentNotConsumed.
		    if (resumeTransactions.DeliveredReceipts.Count() == 0)
		    {
               ThrowError(PaymentError.PaymentNotConsumed.WithCallBack(ExitShop));
               return;
            }

            // If any receipt was already awarded, the already-complete screen takes over even when
            // other receipts are new; that presenter then looks for unawarded ones.
            if (CheckProcessAwardedPayments(resumeTransactions.DeliveredReceipts))
            {
                PaymentAlreadyComplete(CreatePaymentResumeTuplePayload(resumeTransactions));
                return;
            }
            
            // Android sends the bare result, and PaymentCompletePresenter sums the unawarded
            // amounts; other platforms send the server balance delta computed here.
            if (Application.platform == RuntimePlatform.Android)
                PaymentComplete(resumeTransactions);
            else
                PaymentComplete(CreatePaymentResumeTuplePayload(resumeTransactions));
        }
        
        private Tuple<IResumeResult, long> CreatePaymentResumeTuplePayload(IResumeResult resume)
        {
            // The delta uses whatever ServerBalance holds when the resume result arrives, minus
            // the value saved in ProcessResumePayment.
            return Tuple.Create(resume, WalletModel.ServerBalance.Value - _userServerBalance);
        }

        private bool CheckProcessAwardedPayments(IEnumerable<IPaymentTransaction> deliveredReceipts)
        {
            return deliveredReceipts.Any(t => t.TransactionWas == true);
        }
        
        #endregion
        
        #region Purchase Process

        private void ProcessPurchasePayment()
        {
            // Reached only when a payload is set, and each payload handler also sets this
            // delegate.
            _executePurchasePayment()
               .Then(OnPurchasePayment)
               .Fail(OnPurchasePaymentFail);
        }
        
        private void OnPurchasePayment(IPaymentTransaction payment)
        {
            paymentTransaction = payment;
            PaymentComplete(paymentTransaction);
        }

        private void OnPurchasePaymentFail(Exception error)
        {
            // A failed purchase that leaves a resumption pending is reported as not consumed
            // instead of going through the exception mapping.
            if (WalletModel.IsResumptionRequired())
            {
                ThrowError(PaymentError.PaymentNotConsumed.WithCallBack(ExitShop));
            }
            else
            {
                PaymentFailure(error);
            }
        }

        public IPromise<IPaymentTransaction> PurchaseFromShop()
        {
            return WalletModel.Purchase(_payloadFromShop);
        }

        public IPromise<IPaymentTransaction> PurchaseFromCrm()
        {
            return WalletModel.Purchase(_payloadFromCrm.First, _payloadFromCrm.Second, _payloadFromCrm.Third);
        }
        
        #endregion
        
        private void PaymentComplete(IPaymentTransaction paymentTransaction)
        {
            Dispatch(StateMachineEvents.Triggers.PaymentComplete, paymentTransaction);
        }
        
        private void PaymentComplete(IResumeResult paymentResume)
        {
            Dispatch(StateMachineEvents.Triggers.PaymentComplete, paymentResume);
        }
        private void PaymentComplete(Tuple<IResumeResult, long> paymentResumeiOS)
        {
            Dispatch(StateMachineEvents.Triggers.PaymentComplete, paymentResumeiOS);
        }

        private void PaymentAlreadyComplete(Tuple<IResumeResult, long> paymentResume)
        {
            Dispatch(StateMachineEvents.Triggers.PaymentAlreadyComplete, paymentResume);
        }

        private void PaymentFailure(Exception ex)
        {
            var error = ex as AppStoreException;
            if(error != null)
            {
                Log.Warn(this, "PaymentFailure (AppStoreException) with reason:" + error.Error);
                // ExistingPurchasePending maps to not consumed; store or product unavailability to
                // shop unavailable; unknown, invalid signature or declined to payment failed; any
                // other code to a generic error. Every case exits the shop except a user cancel.
                switch(error.Error)
                {
                    case AppStoreError.ExistingPurchasePending:
                        ThrowError(PaymentError.PaymentNotConsumed.WithCallBack(ExitShop));
                        break;
                    case AppStoreError.PurchasingUnavailable:
                    case AppStoreError.ProductUnavailable:
                        ThrowError(PaymentError.ShopNotAvaliable.WithCallBack(ExitShop));
                        break;
                    case AppStoreError.Unknown:
                    case AppStoreError.SignatureInvalid:
                    case AppStoreError.PaymentDeclined:
                        ThrowError(PaymentError.PaymentFailed.WithCallBack(ExitShop));
                        break;
                    case AppStoreError.UserCancelled:
                        // A cancel returns to the shop through ToShop instead of leaving it.
                        ThrowError(PaymentError.PaymentUserCanceled.WithCallBack(OnUserCancelPurchase));
                        break;
                    default:
                        ThrowError(Error.GenericError.WithCallBack(ExitShop));
                        break;
                }
            }
            else if(ex is ReceiptVerificationException)
            {
                // A receipt that failed verification is reported as not consumed, the same as a
                // pending purchase.
                Log.Warn(this, "PaymentFailure (ReceiptVerificationException) with reason:" + ex.Message);
                ThrowError(PaymentError.PaymentNotConsumed.WithCallBack(ExitShop));
            }
            else
            {
                Log.Warn(this, "PaymentFailure (Exception) with reason:" + ex.Message);
                ThrowError(PaymentError.PaymentFailed.WithCallBack(ExitShop));
            }
        }

        private void ExitShop()
		{
            Dispatch(StateMachineEvents.Triggers.ShopExit, null);
		}

        private void OnUserCancelPurchase()
        {    
            Dispatch(StateMachineEvents.Triggers.ToShop, null);
        }
	}
}
