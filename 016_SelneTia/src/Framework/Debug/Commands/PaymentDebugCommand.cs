/*
 * Debug commands that forward straight to WalletModel. One makes a purchase by product id, and two
 * toggle debug switches on payment verification and pending purchases.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using SelneTia.CyleBex.Core.Logging;
    using Mvp.Models;
    using Mvp.Models.PersistentStore;
    using Selderen.CommandHandlerSystem;

    public class PaymentDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Resolved through Locator on every access rather than cached.
        /// </summary>
        private WalletModel WalletModel
        {
            get { return Locator.Get<WalletModel>(); }
        }

        [CommandHandler(Description = "PaymentPurchase")]
        public void PaymentPurchase(string productId)
        {
            WalletModel.Purchase(productId);
        }

        [CommandHandler(Description = "PaymentTogglePreventVerification")]
        public void PaymentTogglePreventVerification()
        {
            WalletModel.DebugTogglePreventVerification();
        }

        [CommandHandler(Description = "PaymentForceClosePending")]
        public void PaymentForceClosePending()
        {
            WalletModel.DebugForceClosePending();
        }
    }
}
