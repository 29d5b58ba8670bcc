/*
 * A debug command with no handlers. Its WalletModel property calls Get for the wallet model on
 * every read and caches nothing.
 */
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class PaymentDebugCommand : DebugCommand
    {
        ICashmanWalletModel WalletModel
        {
            get { return Get<ICashmanWalletModel>(); }
        }
    }
}
