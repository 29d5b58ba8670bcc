/*
 * Offers an upsell wheel after a purchase. OnInitializeState stores the original product and
 * transaction. A wheel purchase buys the product's UpsaleProduct, merges both transactions into
 * one UpsaleTransaction and raises OnPaymentComplete. OnSpinWheelComplete then passes the merged
 * transaction on with PaymentComplete. Closing, or a failed wheel purchase, passes on the original
 * transaction instead.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class UpsaleWheelPresenter : PresenterBehaviour, IInitializeStateHandler<Core.Tuple<IStoreProduct,IPaymentTransaction>>
    {
        public event Action OnPaymentComplete;

        private Core.Tuple<IStoreProduct, IPaymentTransaction> _payload;
        private WalletModel WalletModel => Locator.Get<WalletModel>();

        public IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers => WalletModel.UpsaleWheelMultipliers;

        /// <summary>
        /// Valid only after a successful wheel purchase has set _upsaleTransaction; int.Parse
        /// throws if MultiplierId is not a whole number.
        /// </summary>
        public int GetUpsaleMultiplierID => int.Parse(_upsaleTransaction.MultiplierId);

        public void OnInitializeState(Core.Tuple<IStoreProduct, IPaymentTransaction> payload)
        {
            _payload = payload;
        }

        /// <summary>
        /// Null until the wheel purchase succeeds; OnSpinWheelComplete dispatches whatever it
        /// holds.
        /// </summary>
        private IPaymentTransaction _upsaleTransaction;

        public void OnUpsaleWheelPurchase()
        {
            AnalyticsModel.LogUpsellTriggered();
            // A failure goes to OnCloseView with isPaymentFailed true, which skips the cancel
            // analytics and forwards the original transaction.
            WalletModel.Purchase(_payload.First.UpsaleProduct)
                .Then(paymentTransaction =>
                {
                    AnalyticsModel.LogUpsellWheelBought();
                    _upsaleTransaction = new UpsaleTransaction(_payload.Second, paymentTransaction);
                    ExecuteAction(OnPaymentComplete);
                })
                .Fail(error => OnCloseView(isPaymentFailed: true));
        }

        public void OnSpinWheelComplete()
        {
            // Must follow a successful purchase; before that the dispatched payload is null.
            Dispatch(StateMachineEvents.Triggers.PaymentComplete, _upsaleTransaction);
        }

        public void OnCloseView(bool isPaymentFailed = false)
        {
            if (!isPaymentFailed)
            {
                AnalyticsModel.LogUpsellWheelCancelled();
            }

            Dispatch(StateMachineEvents.Triggers.PaymentComplete, _payload.Second);
        }

        /// <summary>
        /// The combined transaction handed on after the wheel is spun.
        /// </summary>
        internal class UpsaleTransaction : IPaymentTransaction
        {
            public UpsaleTransaction(IPaymentTransaction originalPurchase, IPaymentTransaction upsalePurchase)
            {
                // Amount is the sum of both purchases, for example 4.99 + 9.99 gives 14.98; every
                // other field assigned here comes from the wheel purchase.
                Amount = originalPurchase.Amount + upsalePurchase.Amount;
                Currency = upsalePurchase.Currency;
                MultiplierId = upsalePurchase.MultiplierId;
                ProductId = upsalePurchase.ProductId;
                Sandbox = upsalePurchase.Sandbox;
                TransactionId = upsalePurchase.TransactionId;
                TransactionWas = upsalePurchase.TransactionWas;
                Awards = upsalePurchase.Awards;
            }

            #region Implementation of IPaymentTransaction

            public float Amount { get; private set; }

            public float AmountInCents { get; private set; }

            public string Currency { get; private set; }

            public string MultiplierId { get; private set; }

            public string ProductId { get; private set; }

            public bool Sandbox { get; private set; }

            public string TransactionId { get; private set; }

            public bool TransactionWas { get; private set; }

            public IEnumerable<IAward> Awards { get; private set; }

            #endregion
        }
    }
}
