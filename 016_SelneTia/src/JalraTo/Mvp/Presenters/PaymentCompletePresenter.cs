/*
 * Holds the coin amount shown on the payment-complete screen and decides how to leave it. One of
 * three initialize handlers sets the amount: a direct transaction uses its Amount, a resume result
 * sums the amounts of receipts whose TransactionWas is false, and a resume tuple takes the
 * precomputed long. Each of them then raises OnPaymentTransactionUpdate. On close, a resume result
 * with pending purchases or closed undelivered receipts raises an error that exits the shop; every
 * other case synchronizes the display balance and exits.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Loyalty;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.StateMachine;
using PaymentError = SelneTia.Framework.Mvp.Models.Errors.PaymentError;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	using SelneTia.JalraTo.Core;

    public class PaymentCompletePresenter : PresenterBehaviour, IInitializeStateHandler<Tuple<IResumeResult, long>>, IInitializeStateHandler<IPaymentTransaction>, IInitializeStateHandler<IResumeResult>
    {
        private long _purchasedCoins;
        private IPaymentTransaction _payloadTransaction;
        private IResumeResult _payloadResume;
        
        public event Action OnPaymentTransactionUpdate;
		
		private WalletModel WalletModel
		{
            get { return Locator.Get<WalletModel>(); }
		}

        public long DisplayBalance
		{
			get { return WalletModel.DisplayBalance.Value; }
		}

		public long PurchasedCoins
		{
            get { return _purchasedCoins; }
		}

        public long NewBalance
		{
            // For example, 1,000 displayed and 500 purchased gives 1,500.
            get { return DisplayBalance + PurchasedCoins; }
		}

        public void OnInitializeState(IPaymentTransaction payload)
		{
            _payloadTransaction = payload;
			_purchasedCoins = (long)_payloadTransaction.Amount;
            ExecuteAction(OnPaymentTransactionUpdate);
		}

		public void OnInitializeState(IResumeResult payload)
		{
            _payloadResume = payload;
            // Reset before summing so a new resume result does not add to an earlier total.
            // Receipts of 100 (TransactionWas false) and 200 (true) give 100.
            _purchasedCoins = 0;
            
            foreach (var transaction in _payloadResume.DeliveredReceipts)
            {
                if (!transaction.TransactionWas)
                {
                    _purchasedCoins += (long)transaction.Amount;
                }
            }
            
            ExecuteAction(OnPaymentTransactionUpdate);
		}
		
		public void OnInitializeState(Tuple<IResumeResult, long> payload)
        {
            _payloadResume = payload.First;
            _purchasedCoins = payload.Second;
            
            ExecuteAction(OnPaymentTransactionUpdate);
		}
		
		public void OnCloseView()
		{
		    // Only the resume handlers set _payloadResume; after a direct transaction the close
		    // goes straight to synchronizing and exit.
		    if (_payloadResume != null)
		    {
                if (_payloadResume.ArePurchasesPending)
                {
                    // Pending purchases are checked before closed undelivered receipts, and
                    // neither error path synchronizes the display balance.
                    ThrowError(PaymentError.ResumptionIncomplete.WithCallBack(ExitShop));
                }
                else if (_payloadResume.NumberOfClosedUndeliveredReceipts > 0)
                {
                    ThrowError(PaymentError.ResumptionFailed.WithCallBack(ExitShop));
                }
                else
                {
                    ExitShopAndSynchronizeDisplayBalance();
                }
            }
		    else
                ExitShopAndSynchronizeDisplayBalance();
        }
        
		private void ExitShop()
		{
            Dispatch(StateMachineEvents.Triggers.ShopExit, null);
		}

        private void ExitShopAndSynchronizeDisplayBalance()
        {
		    WalletModel.SynchronizeDisplayBalance();
            Dispatch(StateMachineEvents.Triggers.ShopExit, null);
        }
    }
}
