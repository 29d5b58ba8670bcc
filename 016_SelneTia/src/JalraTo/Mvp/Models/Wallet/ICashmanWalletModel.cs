/*
 * Additions to the wallet model: balance sync state, currency code, product lookup by id or for
 * the whole catalog, and a balance-animating flag that is set through SetBalanceAnimating and read
 * through a bindable property.
 */
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Domains.Purchasables;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Wallet;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Wallet 
{
    public interface ICashmanWalletModel : IWalletModel
    {
        bool IsBalanceSynchronized { get; }

        string CurrencyCode { get; }

        IEnumerable<IStoreProduct> ProductFromCatalog();

        void SetBalanceAnimating(bool animating);
        BindableProperty<bool> BalanceIsAnimating { get; }

        IStoreProduct GetProduct(string productId);
    }
}
