/*
 * Console commands over the wallet model, which keeps two balances: the latest one received from
 * the server and the one shown to the user. Some commands log these balances and the purchase and
 * resumption flags. Others change only the displayed balance: setting it to the server balance, or
 * moving it down or up by a given amount. The Group value decides where each command appears in
 * the console, which is why the two balance printers sit under "User".
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Wallet;
using Selderen.CommandHandlerSystem;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class WalletModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "User", Description = "Logs the latest balance recieved from the server")]
        public void PrintServerBalance()
        {
            // ServerBalance and DisplayBalance are both read through Value, while the payment
            // flags below are logged directly.
            Log.Info(Name, "ServerBalance: {0}", Get<IWalletModel>().ServerBalance.Value);
        }

        [CommandHandler(Group = "User", Description = "Logs the balance currently shown to the user")]
        public void PrintDisplayBalance()
        {
            Log.Info(Name, "DisplayBalance: {0}", Get<IWalletModel>().DisplayBalance.Value);
        }

        [CommandHandler(Group = "Payments", Description = "Are we purchasing something")]
        public void PrintIsPurchasing()
        {
            Log.Info(Name, "IsPurchasing: {0}", Get<IWalletModel>().IsPurchasing);
        }

        [CommandHandler(Group = "Payments", Description = "Is payment resumption required")]
        public void PrintIsResumptionRequired()
        {
            Log.Info(Name, "IsResumptionRequired: {0}", Get<IWalletModel>().IsResumptionRequired);
        }

        [CommandHandler(Group = "Payments", Description = "Was payment resumption attempted recently")]
        public void PrintResumptionHasBeenAttemptedRecently()
        {
            Log.Info(Name, "ResumptionHasBeenAttemptedRecently: {0}", Get<IWalletModel>().ResumptionHasBeenAttemptedRecently);
        }

        [CommandHandler(Group = "Payments", Description = "Set the display balance to the server balance")]
        public void SynchronizeDisplayBalance()
        {
            // The model sets the display balance to the server balance, so this undoes any changes
            // made by the increment and decrement commands.
            Get<IWalletModel>().SynchronizeDisplayBalance();
        }

        /// <summary>
        /// The amount is a 64-bit value passed straight to the model, with no sign or range check
        /// here, so a negative amount reaches the model as it is.
        /// </summary>
        [CommandHandler(Group = "Payments", Description = "Decrement the display balance, amount required")]
        public void DecrementDisplayBalance(Int64 amount)
        {
            Get<IWalletModel>().DecrementDisplayBalance(amount);
        }

        [CommandHandler(Group = "Payments", Description = "Incement the display balance, amount required")]
        public void IncrementDisplayBalance(Int64 amount)
        {
            // Mirrors the decrement command; only the displayed balance changes, and ServerBalance
            // is left alone.
            Get<IWalletModel>().IncrementDisplayBalance(amount);
        }
    }
}
