/*
 * Backs the screen shown when a resumed payment already contains awarded receipts. It keeps the
 * resume result and the coin delta given at initialization. When the player continues, the display
 * balance is synchronized with the wallet. If any delivered receipt was not previously awarded,
 * the flow moves on to PaymentComplete; otherwise the shop is exited.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.CyleBex.Infrastructure.Payments;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.StateMachine;
using UnityEngine;
using System.Linq;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    using SelneTia.JalraTo.Core;

    public class PaymentAlreadyCompletePresenter : PresenterBehaviour, IInitializeStateHandler<Tuple<IResumeResult, long>>
    {
        private Tuple<IResumeResult, long> _payload;

        private WalletModel WalletModel
        {
            get { return Locator.Get<WalletModel>(); }
        }

        public long ServerBalance
        {
            get { return WalletModel.ServerBalance.Value; }
        }

        public void OnInitializeState(Tuple<IResumeResult, long> payload)
        {
            _payload = payload;
        }

        public void ProcessButtonContinue()
        {
            WalletModel.SynchronizeDisplayBalance();
            // _payload must have been set by OnInitializeState before the button is pressed.
            if (CheckRequireCloseTransactions(_payload.First.DeliveredReceipts))
            {
                // Android passes only the resume result, so PaymentCompletePresenter sums the
                // receipt amounts itself; other platforms pass the tuple, whose long is the server
                // balance delta.
                if (Application.platform == RuntimePlatform.Android)
                    PaymentComplete(_payload.First);
                else
                    PaymentComplete(_payload);
            }
            else
                ExitShop();
        }
        
        private bool CheckRequireCloseTransactions(IEnumerable<IPaymentTransaction> deliveredReceipts)
        {
            // True when at least one receipt has TransactionWas false; an empty receipt list gives
            // false and leads to exit.
            return deliveredReceipts.Any(t => !t.TransactionWas);
        }
        
        private void PaymentComplete(IResumeResult paymentResume)
        {
            Dispatch(StateMachineEvents.Triggers.PaymentComplete, paymentResume);
        }
        private void PaymentComplete(Tuple<IResumeResult, long> paymentResumeiOS)
        {
            Dispatch(StateMachineEvents.Triggers.PaymentComplete, paymentResumeiOS);
        }
        
        private void ExitShop()
        {
            Dispatch(StateMachineEvents.Triggers.ShopExit, null);
        }
    }
}
